-- Brings the stored procedures to the current ones (split at GO): each procedure of Sp.sql,
-- dropped where it exists and created again.

-- == System ==
IF OBJECT_ID('[dbo].[McGlobalConfigGetValue]') IS NOT NULL DROP PROCEDURE [dbo].[McGlobalConfigGetValue]
GO
CREATE PROCEDURE [dbo].[McGlobalConfigGetValue]
	@AttrName nvarchar(40),
	@AttrValue nvarchar(260) OUTPUT
AS
	SET NOCOUNT ON
	SELECT @AttrValue = gc_attrvalue FROM dbo.McGlobalConfig WHERE gc_attrname = @AttrName
GO

IF OBJECT_ID('[dbo].[McGlobalConfigUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McGlobalConfigUpdate]
GO
CREATE PROCEDURE [dbo].[McGlobalConfigUpdate]
	@AttrName nvarchar(40),
	@AttrValue nvarchar(260)
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.McGlobalConfig WHERE gc_attrname = @AttrName)
		UPDATE dbo.McGlobalConfig SET gc_attrvalue = @AttrValue WHERE gc_attrname = @AttrName
	ELSE
		INSERT INTO dbo.McGlobalConfig (gc_attrname, gc_attrvalue) VALUES (@AttrName, @AttrValue)
GO

IF OBJECT_ID('[dbo].[McFileGroupSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McFileGroupSelectAll]
GO
CREATE PROCEDURE [dbo].[McFileGroupSelectAll]
AS
	SET NOCOUNT ON
	SELECT fg_id, fg_type, fg_name, fg_path, fg_weight FROM dbo.McFileGroup ORDER BY fg_type, fg_name
GO

IF OBJECT_ID('[dbo].[McFileGroupInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McFileGroupInsert]
GO
CREATE PROCEDURE [dbo].[McFileGroupInsert]
	@fgId uniqueidentifier,
	@fgType int,
	@fgName nvarchar(64),
	@fgPath nvarchar(260),
	@fgWeight int
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McFileGroup (fg_id, fg_type, fg_name, fg_path, fg_weight) VALUES (@fgId, @fgType, @fgName, @fgPath, @fgWeight)
GO

IF OBJECT_ID('[dbo].[McFileGroupUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McFileGroupUpdate]
GO
CREATE PROCEDURE [dbo].[McFileGroupUpdate]
	@fgId uniqueidentifier,
	@fgType int,
	@fgName nvarchar(64),
	@fgPath nvarchar(260),
	@fgWeight int
AS
	SET NOCOUNT ON
	UPDATE dbo.McFileGroup SET fg_type = @fgType, fg_name = @fgName, fg_path = @fgPath, fg_weight = @fgWeight WHERE fg_id = @fgId
GO

IF OBJECT_ID('[dbo].[McFileGroupDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McFileGroupDelete]
GO
CREATE PROCEDURE [dbo].[McFileGroupDelete]
	@fgId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McFileGroup WHERE fg_id = @fgId
GO

-- == Domain ==
IF OBJECT_ID('[dbo].[McDomainSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainSelectAll]
GO
CREATE PROCEDURE [dbo].[McDomainSelectAll]
AS
	SET NOCOUNT ON
	SELECT dm_id, dm_name, dm_desc, dm_default, dm_maxuser, dm_maxmbox, dm_maxfbox FROM dbo.McDomain ORDER BY dm_name
GO

IF OBJECT_ID('[dbo].[McDomainInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainInsert]
GO
CREATE PROCEDURE [dbo].[McDomainInsert]
	@dmName nvarchar(128),
	@dmDesc nvarchar(256)
AS
	SET NOCOUNT ON
	DECLARE @dmId uniqueidentifier
	SET @dmId = NEWID()
	INSERT INTO dbo.McDomain (dm_id, dm_name, dm_desc) VALUES (@dmId, @dmName, @dmDesc)
	INSERT INTO dbo.McAccessGroup (ag_id, dm_id, ag_name, ag_desc, ag_type) VALUES (NEWID(), @dmId, N'Domain Administrators', N'', 2)
	INSERT INTO dbo.McAccessGroup (ag_id, dm_id, ag_name, ag_desc, ag_type) VALUES (NEWID(), @dmId, N'Domain Users', N'', 3)
	INSERT INTO dbo.McAccessGroup (ag_id, dm_id, ag_name, ag_desc, ag_type) VALUES (NEWID(), @dmId, N'Folder Owner', N'', 5)
	SELECT @dmId
GO

-- == User ==
IF OBJECT_ID('[dbo].[McDomainUserInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserInsert]
GO
CREATE PROCEDURE [dbo].[McDomainUserInsert]
	@dmId uniqueidentifier,
	@userId nvarchar(64),
	@name nvarchar(128),
	@pwd nvarchar(256),
	@status int,
	@forward int,
	@forwardList nvarchar(max),
	@permitMboxSize bigint,
	@spamOption int,
	@permitProtocol int,
	@permitFboxSize bigint
AS
	SET NOCOUNT ON
	DECLARE @duId uniqueidentifier
	SET @duId = NEWID()
	INSERT INTO dbo.McDomainUser (du_id, dm_id, du_userId, du_name, du_pwd, du_status, du_forward, du_forwardList, du_permitMboxSize, du_SpamOption, du_permitProtocol, du_permitFboxSize)
		VALUES (@duId, @dmId, @userId, @name, @pwd, @status, @forward, @forwardList, @permitMboxSize, @spamOption, @permitProtocol, @permitFboxSize)
	SELECT @duId
GO

IF OBJECT_ID('[dbo].[McDomainUserExistAccount]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserExistAccount]
GO
CREATE PROCEDURE [dbo].[McDomainUserExistAccount]
	@dmId uniqueidentifier,
	@userId nvarchar(64)
AS
	SET NOCOUNT ON
	SELECT COUNT(*) FROM dbo.McDomainUser WHERE dm_id = @dmId AND (LOWER(du_userId) = LOWER(@userId) OR LOWER(du_2ndUserId) = LOWER(@userId))
GO

IF OBJECT_ID('[dbo].[McDomainUserUpdatePasswordEvaluate]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserUpdatePasswordEvaluate]
GO
CREATE PROCEDURE [dbo].[McDomainUserUpdatePasswordEvaluate]
	@duId uniqueidentifier,
	@pwdLen int,
	@pwdCategory int,
	@pwdAccountDup int
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomainUser SET du_pwdLen = @pwdLen, du_pwdCategory = @pwdCategory, du_pwdAccountDup = @pwdAccountDup WHERE du_id = @duId
GO

IF OBJECT_ID('[dbo].[McDomainUserSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserSelectAll]
GO
CREATE PROCEDURE [dbo].[McDomainUserSelectAll]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT du_id, dm_id, du_userId, du_name, du_pwd, du_status, du_forward, du_forwardList, du_permitMboxSize, du_usedMboxSize, du_SpamOption, du_permitProtocol, du_permitFboxSize, du_maxMsgSize, du_desc, du_pwdSetDate, du_etcflag, du_2ndUserId, du_pwdLen, du_pwdCategory, du_pwdAccountDup FROM dbo.McDomainUser WHERE dm_id = @dmId ORDER BY du_userId
GO

IF OBJECT_ID('[dbo].[McDomainUserSelectByUser]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserSelectByUser]
GO
CREATE PROCEDURE [dbo].[McDomainUserSelectByUser]
	@userId nvarchar(64),
	@dmName nvarchar(128)
AS
	SET NOCOUNT ON
	SELECT u.du_id, u.dm_id, u.du_userId, u.du_name, u.du_pwd, u.du_status, u.du_forward, u.du_forwardList, u.du_permitMboxSize, u.du_usedMboxSize, u.du_SpamOption, u.du_permitProtocol, u.du_permitFboxSize, u.du_maxMsgSize, u.du_desc, u.du_pwdSetDate, u.du_etcflag, u.du_2ndUserId, u.du_pwdLen, u.du_pwdCategory, u.du_pwdAccountDup, d.dm_name FROM dbo.McDomainUser u INNER JOIN dbo.McDomain d ON u.dm_id = d.dm_id
		WHERE LOWER(u.du_userId) = LOWER(@userId) AND LOWER(d.dm_name) = LOWER(@dmName)
GO

-- == Resource ==
IF OBJECT_ID('[dbo].[McRsMailboxInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McRsMailboxInsert]
GO
CREATE PROCEDURE [dbo].[McRsMailboxInsert]
	@ownerId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256),
	@mbType int,
	@mbOrder int
AS
	SET NOCOUNT ON
	DECLARE @mbId uniqueidentifier
	SET @mbId = NEWID()
	INSERT INTO dbo.McRsMailbox (mb_id, mb_ownerId, mb_name, mb_desc, mb_type, mb_order) VALUES (@mbId, @ownerId, @name, @desc, @mbType, @mbOrder)
	-- Every mailbox has its root folder, named as the mailbox, with the empty GUID as parent.
	INSERT INTO dbo.McMailboxFolder (md_id, mb_id, md_name, md_parent) VALUES (NEWID(), @mbId, @name, '00000000-0000-0000-0000-000000000000')
	SELECT @mbId
GO

IF OBJECT_ID('[dbo].[McRsMailboxSelectByUser]') IS NOT NULL DROP PROCEDURE [dbo].[McRsMailboxSelectByUser]
GO
CREATE PROCEDURE [dbo].[McRsMailboxSelectByUser]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT r.resourceId, r.accessFlag, m.mb_id, m.mb_ownerId, m.mb_name, m.mb_desc, m.mb_type, m.mb_order, m.mb_usedSize
		FROM dbo.McResourceDomainUser r INNER JOIN dbo.McRsMailbox m ON r.resourceId = m.mb_id
		WHERE r.du_id = @duId ORDER BY m.mb_order, m.mb_name
GO

IF OBJECT_ID('[dbo].[McRsAddressBookInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McRsAddressBookInsert]
GO
CREATE PROCEDURE [dbo].[McRsAddressBookInsert]
	@ownerId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256),
	@abType int,
	@abFlag int = 0,
	@abOrder int = 0
AS
	SET NOCOUNT ON
	DECLARE @abId uniqueidentifier
	SET @abId = NEWID()
	INSERT INTO dbo.McRsAddressBook (ab_id, ab_ownerId, ab_name, ab_desc, ab_type, ab_flag, ab_order) VALUES (@abId, @ownerId, @name, @desc, @abType, @abFlag, @abOrder)
	SELECT @abId
GO

IF OBJECT_ID('[dbo].[McRsFileboxInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McRsFileboxInsert]
GO
CREATE PROCEDURE [dbo].[McRsFileboxInsert]
	@ownerId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256),
	@fbType int,
	@permitSize bigint,
	@fbOrder int,
	@fbPassword nvarchar(64),
	@permFlag int
AS
	SET NOCOUNT ON
	DECLARE @fbId uniqueidentifier
	SET @fbId = NEWID()
	INSERT INTO dbo.McRsFileBox (fb_id, fb_ownerId, fb_name, fb_desc, fb_type, fb_permitSize, fb_order, fb_password, fb_permFlag)
		VALUES (@fbId, @ownerId, @name, @desc, @fbType, @permitSize, @fbOrder, @fbPassword, @permFlag)
	SELECT @fbId
GO

IF OBJECT_ID('[dbo].[McRsCalendarInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McRsCalendarInsert]
GO
CREATE PROCEDURE [dbo].[McRsCalendarInsert]
	@ownerId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256),
	@cType int,
	@cOrder int = 0
AS
	SET NOCOUNT ON
	DECLARE @cId uniqueidentifier
	SET @cId = NEWID()
	INSERT INTO dbo.McRsCalendar (c_id, c_owner_id, c_name, c_desc, c_type, c_order) VALUES (@cId, @ownerId, @name, @desc, @cType, @cOrder)
	SELECT @cId
GO

IF OBJECT_ID('[dbo].[McResourceDomainUserInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McResourceDomainUserInsert]
GO
CREATE PROCEDURE [dbo].[McResourceDomainUserInsert]
	@duId uniqueidentifier,
	@resourceId uniqueidentifier,
	@accessFlag int
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.McResourceDomainUser WHERE du_id = @duId AND resourceId = @resourceId)
		UPDATE dbo.McResourceDomainUser SET accessFlag = @accessFlag WHERE du_id = @duId AND resourceId = @resourceId
	ELSE
		INSERT INTO dbo.McResourceDomainUser (du_id, resourceId, accessFlag) VALUES (@duId, @resourceId, @accessFlag)
	-- The forms that grant access save every listed user again: a user granted already gets the new flags.
	IF EXISTS (SELECT * FROM dbo.McResourceDomainUser WHERE du_id = @duId AND resourceId = @resourceId)
		UPDATE dbo.McResourceDomainUser SET accessFlag = @accessFlag WHERE du_id = @duId AND resourceId = @resourceId
	ELSE
	INSERT INTO dbo.McResourceDomainUser (du_id, resourceId, accessFlag) VALUES (@duId, @resourceId, @accessFlag)
GO

-- == AccessGroup ==
IF OBJECT_ID('[dbo].[McAccessGroupSelectByDomain]') IS NOT NULL DROP PROCEDURE [dbo].[McAccessGroupSelectByDomain]
GO
CREATE PROCEDURE [dbo].[McAccessGroupSelectByDomain]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ag_id, dm_id, ag_name, ag_desc, ag_type FROM dbo.McAccessGroup WHERE dm_id = @dmId ORDER BY ag_type, ag_name
GO

IF OBJECT_ID('[dbo].[McAccessGroupUserInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McAccessGroupUserInsert]
GO
CREATE PROCEDURE [dbo].[McAccessGroupUserInsert]
	@agId uniqueidentifier,
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McAccessGroupUser (ag_id, du_id) VALUES (@agId, @duId)
GO

IF OBJECT_ID('[dbo].[McAccessGroupSelectByUser]') IS NOT NULL DROP PROCEDURE [dbo].[McAccessGroupSelectByUser]
GO
CREATE PROCEDURE [dbo].[McAccessGroupSelectByUser]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT g.ag_id, g.dm_id, g.ag_name, g.ag_desc, g.ag_type FROM dbo.McAccessGroup g INNER JOIN dbo.McAccessGroupUser gu ON g.ag_id = gu.ag_id
		WHERE gu.du_id = @duId ORDER BY g.ag_type, g.ag_name
GO

-- == SysAdmin ==
IF OBJECT_ID('[dbo].[McSystemAdminSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McSystemAdminSelectById]
GO
CREATE PROCEDURE [dbo].[McSystemAdminSelectById]
	@saId nvarchar(64)
AS
	SET NOCOUNT ON
	SELECT sa_id, sa_pwd, sa_name, sa_lastlogon FROM dbo.McSystemAdmin WHERE sa_id = @saId
GO

IF OBJECT_ID('[dbo].[McSystemAdminUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McSystemAdminUpdate]
GO
CREATE PROCEDURE [dbo].[McSystemAdminUpdate]
	@saId nvarchar(64),
	@saPwd nvarchar(256),
	@saName nvarchar(64),
	@saLastLogon datetime
AS
	SET NOCOUNT ON
	UPDATE dbo.McSystemAdmin SET sa_pwd = ISNULL(@saPwd, sa_pwd), sa_name = ISNULL(@saName, sa_name), sa_lastlogon = @saLastLogon WHERE sa_id = @saId
GO

IF OBJECT_ID('[dbo].[McAdminAccessLogInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McAdminAccessLogInsert]
GO
CREATE PROCEDURE [dbo].[McAdminAccessLogInsert]
	@alIp nvarchar(40),
	@alLoginaddr nvarchar(128),
	@alOperation int,
	@alDesc nvarchar(512)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McAdminAccessLog (al_time, al_ip, al_loginaddr, al_operation, al_desc) VALUES (GETDATE(), @alIp, @alLoginaddr, @alOperation, @alDesc)
GO

-- == Services ==
IF OBJECT_ID('[dbo].[McSmtpRSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpRSelectAll]
GO
CREATE PROCEDURE [dbo].[McSmtpRSelectAll]
AS
	SET NOCOUNT ON
	SELECT sr_id, sr_name, sr_status FROM dbo.McSmtpR ORDER BY sr_name
GO

IF OBJECT_ID('[dbo].[McSmtpSSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpSSelectAll]
GO
CREATE PROCEDURE [dbo].[McSmtpSSelectAll]
AS
	SET NOCOUNT ON
	SELECT ss_id, ss_name, ss_status FROM dbo.McSmtpS ORDER BY ss_name
GO

IF OBJECT_ID('[dbo].[McPop3SelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McPop3SelectAll]
GO
CREATE PROCEDURE [dbo].[McPop3SelectAll]
AS
	SET NOCOUNT ON
	SELECT p3_id, p3_name, p3_status FROM dbo.McPop3 ORDER BY p3_name
GO

IF OBJECT_ID('[dbo].[McImapSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McImapSelectAll]
GO
CREATE PROCEDURE [dbo].[McImapSelectAll]
AS
	SET NOCOUNT ON
	SELECT im_id, im_name, im_status FROM dbo.McImap ORDER BY im_name
GO

-- == Mailer ==
IF OBJECT_ID('[dbo].[LoginUserSelectByName]') IS NOT NULL DROP PROCEDURE [dbo].[LoginUserSelectByName]
GO
CREATE PROCEDURE [dbo].[LoginUserSelectByName]
	@name nvarchar(60)
AS
	SET NOCOUNT ON
	SELECT lu_id, lu_name, lu_pwd, lu_type, lu_status, lu_desc FROM dbo.LoginUser WHERE lu_name = @name
GO

IF OBJECT_ID('[dbo].[CampaignTreeSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignTreeSelectAll]
GO
CREATE PROCEDURE [dbo].[CampaignTreeSelectAll]
AS
	SET NOCOUNT ON
	SELECT c_id, ct_parent, ct_name, ct_type FROM dbo.CampaignTree ORDER BY ct_name
GO

IF OBJECT_ID('[dbo].[CampaignSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignSelectById]
GO
CREATE PROCEDURE [dbo].[CampaignSelectById]
	@campaignId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT c_id, c_no, c_type, c_name, c_name_desc, c_createtime, c_space_used FROM dbo.Campaign WHERE c_id = @campaignId
GO

IF OBJECT_ID('[dbo].[CampaignTreeSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignTreeSelectById]
GO
CREATE PROCEDURE [dbo].[CampaignTreeSelectById]
	@cid uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT c_id, ct_parent, ct_name, ct_type FROM dbo.CampaignTree WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[CampaignTreeInsert]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignTreeInsert]
GO
CREATE PROCEDURE [dbo].[CampaignTreeInsert]
	@cid uniqueidentifier,
	@name nvarchar(120),
	@parent uniqueidentifier,
	@type int
AS
	SET NOCOUNT ON
	INSERT INTO dbo.CampaignTree (c_id, ct_parent, ct_name, ct_type) VALUES (@cid, @parent, @name, @type)
GO

IF OBJECT_ID('[dbo].[CampaignTreeNameUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignTreeNameUpdate]
GO
CREATE PROCEDURE [dbo].[CampaignTreeNameUpdate]
	@cid uniqueidentifier,
	@name nvarchar(100)
AS
	SET NOCOUNT ON
	UPDATE dbo.CampaignTree SET ct_name = @name WHERE c_id = @cid
	UPDATE dbo.Campaign SET c_name = @name WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[CampaignTreeDelete]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignTreeDelete]
GO
CREATE PROCEDURE [dbo].[CampaignTreeDelete]
	@cid uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.CampaignTarget WHERE c_id = @cid
	DELETE FROM dbo.SendOption WHERE c_id = @cid
	DELETE FROM dbo.CampaignAttach WHERE c_id = @cid
	DELETE FROM dbo.CampaignLink WHERE c_id = @cid
	DELETE FROM dbo.Campaign WHERE c_id = @cid
	DELETE FROM dbo.CampaignTree WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[CampaignCreate]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignCreate]
GO
CREATE PROCEDURE [dbo].[CampaignCreate]
	@type int,
	@campaignId uniqueidentifier,
	@parentId uniqueidentifier,
	@name nvarchar(60),
	@desc nvarchar(250),
	@copyCampaignId uniqueidentifier,
	@campaignNo int OUTPUT
AS
	SET NOCOUNT ON
	SELECT @campaignNo = ISNULL(MAX(c_no), 0) + 1 FROM dbo.Campaign
	INSERT INTO dbo.Campaign (c_id, c_no, c_type, c_name, c_name_desc) VALUES (@campaignId, @campaignNo, @type, @name, @desc)
	INSERT INTO dbo.CampaignTree (c_id, ct_parent, ct_name, ct_type) VALUES (@campaignId, @parentId, @name, 2)
	INSERT INTO dbo.SendOption (c_id) VALUES (@campaignId)
	IF @copyCampaignId IS NULL
		INSERT INTO dbo.CampaignTarget (c_id) VALUES (@campaignId)
	ELSE
		INSERT INTO dbo.CampaignTarget (c_id, ct_connstr, ct_query, ct_from_addr, ct_from_name, ct_toaddr_field, ct_toname_field,
			ct_subject, ct_htmlbody, ct_charset, ct_trace, ct_trace_url, ct_test_toaddr, ct_activex_template, ct_pwd_field,
			ct_pwd_hint, ct_pwd_fail, ct_encrypt_body, ct_final_htmlbody)
		SELECT @campaignId, ct_connstr, ct_query, ct_from_addr, ct_from_name, ct_toaddr_field, ct_toname_field,
			ct_subject, ct_htmlbody, ct_charset, ct_trace, ct_trace_url, ct_test_toaddr, ct_activex_template, ct_pwd_field,
			ct_pwd_hint, ct_pwd_fail, ct_encrypt_body, ct_final_htmlbody
		FROM dbo.CampaignTarget WHERE c_id = @copyCampaignId
GO

IF OBJECT_ID('[dbo].[CreateSendCampaign]') IS NOT NULL DROP PROCEDURE [dbo].[CreateSendCampaign]
GO
CREATE PROCEDURE [dbo].[CreateSendCampaign]
	@campaignId uniqueidentifier,
	@parentId uniqueidentifier,
	@name nvarchar(60),
	@desc nvarchar(250),
	@copyCampaignId uniqueidentifier,
	@campaignNo int OUTPUT
AS
	SET NOCOUNT ON
	EXEC dbo.CampaignCreate 1, @campaignId, @parentId, @name, @desc, @copyCampaignId, @campaignNo OUTPUT
GO

IF OBJECT_ID('[dbo].[CreateRelayCampaign]') IS NOT NULL DROP PROCEDURE [dbo].[CreateRelayCampaign]
GO
CREATE PROCEDURE [dbo].[CreateRelayCampaign]
	@campaignId uniqueidentifier,
	@parentId uniqueidentifier,
	@name nvarchar(60),
	@desc nvarchar(250),
	@copyCampaignId uniqueidentifier,
	@campaignNo int OUTPUT
AS
	SET NOCOUNT ON
	EXEC dbo.CampaignCreate 2, @campaignId, @parentId, @name, @desc, @copyCampaignId, @campaignNo OUTPUT
GO

IF OBJECT_ID('[dbo].[CreateSecureCampaign]') IS NOT NULL DROP PROCEDURE [dbo].[CreateSecureCampaign]
GO
CREATE PROCEDURE [dbo].[CreateSecureCampaign]
	@campaignId uniqueidentifier,
	@parentId uniqueidentifier,
	@name nvarchar(60),
	@desc nvarchar(250),
	@copyCampaignId uniqueidentifier,
	@campaignNo int OUTPUT
AS
	SET NOCOUNT ON
	EXEC dbo.CampaignCreate 3, @campaignId, @parentId, @name, @desc, @copyCampaignId, @campaignNo OUTPUT
GO

IF OBJECT_ID('[dbo].[CreateSendLogTable]') IS NOT NULL DROP PROCEDURE [dbo].[CreateSendLogTable]
GO
CREATE PROCEDURE [dbo].[CreateSendLogTable]
	@cno int
AS
	SET NOCOUNT ON
	DECLARE @n nvarchar(10)
	SET @n = CAST(@cno AS nvarchar(10))
	EXEC (N'CREATE TABLE dbo.SendLog_' + @n + N' (sl_msgid uniqueidentifier NOT NULL PRIMARY KEY, sl_to nvarchar(256) NOT NULL, sl_to_domain nvarchar(128) NOT NULL, sl_time datetime NOT NULL, sl_errtype int NOT NULL DEFAULT (0), sl_errcode int NOT NULL DEFAULT (0), sl_read bit NOT NULL DEFAULT (0), sl_read_time datetime NULL, sl_from nvarchar(256) NOT NULL DEFAULT (''''), sl_from_domain nvarchar(128) NOT NULL DEFAULT (''''), sl_bytes int NOT NULL DEFAULT (0), sl_serverip nvarchar(50) NOT NULL DEFAULT (''''), sl_nsend tinyint NOT NULL DEFAULT (1))')
	EXEC (N'CREATE TABLE dbo.SendLogDetail_' + @n + N' (sl_msgid uniqueidentifier NOT NULL, sld_errtype int NOT NULL, sld_errcode int NOT NULL, sld_errmsg nvarchar(512) NULL)')
	EXEC (N'CREATE TABLE dbo.LinkClickLog_' + @n + N' (sl_msgid uniqueidentifier NOT NULL, cl_id uniqueidentifier NOT NULL, cl_clicktime datetime NOT NULL)')
	EXEC (N'CREATE TABLE dbo.SendQueue_' + @n + N' (sq_msgid uniqueidentifier NOT NULL PRIMARY KEY, sq_flag int NOT NULL DEFAULT (0), sq_size int NOT NULL DEFAULT (0))')
GO

IF OBJECT_ID('[dbo].[CampaignTargetSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignTargetSelectById]
GO
CREATE PROCEDURE [dbo].[CampaignTargetSelectById]
	@cid uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT * FROM dbo.CampaignTarget WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[CampaignTargetMessageUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignTargetMessageUpdate]
GO
CREATE PROCEDURE [dbo].[CampaignTargetMessageUpdate]
	@cid uniqueidentifier,
	@fromAddr nvarchar(128),
	@fromName nvarchar(128),
	@toAddrField nvarchar(100),
	@toAddrNameField nvarchar(100),
	@subject nvarchar(200),
	@body ntext,
	@charset nvarchar(50)
AS
	SET NOCOUNT ON
	UPDATE dbo.CampaignTarget SET ct_from_addr = @fromAddr, ct_from_name = @fromName, ct_toaddr_field = @toAddrField,
		ct_toname_field = @toAddrNameField, ct_subject = @subject, ct_htmlbody = @body, ct_charset = @charset
	WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[CampaignSelectByType2]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignSelectByType2]
GO
CREATE PROCEDURE [dbo].[CampaignSelectByType2]
	@type int
AS
	SET NOCOUNT ON
	SELECT c.c_id, c.c_no, c.c_type, c.c_name, c.c_name_desc, c.c_createtime, c.c_space_used, ISNULL(o.so_status, 0) AS so_status
	FROM dbo.Campaign c LEFT JOIN dbo.SendOption o ON o.c_id = c.c_id WHERE c.c_type = @type ORDER BY c.c_no
GO

IF OBJECT_ID('[dbo].[CampaignSelectByFolder]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignSelectByFolder]
GO
CREATE PROCEDURE [dbo].[CampaignSelectByFolder]
	@folderId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT c.c_id, c.c_no, c.c_type, c.c_name, c.c_name_desc, c.c_createtime, c.c_space_used, ISNULL(o.so_status, 0) AS so_status
	FROM dbo.Campaign c INNER JOIN dbo.CampaignTree t ON t.c_id = c.c_id LEFT JOIN dbo.SendOption o ON o.c_id = c.c_id
	WHERE t.ct_parent = @folderId ORDER BY c.c_no
GO

IF OBJECT_ID('[dbo].[CampaignUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignUpdate]
GO
CREATE PROCEDURE [dbo].[CampaignUpdate]
	@cid uniqueidentifier,
	@name nvarchar(100),
	@description nvarchar(500)
AS
	SET NOCOUNT ON
	UPDATE dbo.Campaign SET c_name = @name, c_name_desc = @description WHERE c_id = @cid
	UPDATE dbo.CampaignTree SET ct_name = @name WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[CampaignUpdateSpaceUsed]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignUpdateSpaceUsed]
GO
CREATE PROCEDURE [dbo].[CampaignUpdateSpaceUsed]
	@cno int,
	@spaceUsed bigint
AS
	SET NOCOUNT ON
	UPDATE dbo.Campaign SET c_space_used = @spaceUsed WHERE c_no = @cno
GO

IF OBJECT_ID('[dbo].[SendOptionSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[SendOptionSelectById]
GO
CREATE PROCEDURE [dbo].[SendOptionSelectById]
	@cid uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT * FROM dbo.SendOption WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[SendOptionUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[SendOptionUpdate]
GO
CREATE PROCEDURE [dbo].[SendOptionUpdate]
	@cid uniqueidentifier,
	@maxSend int,
	@retryIntv int,
	@flag int,
	@helo nvarchar(255),
	@ip nvarchar(255),
	@port int,
	@authId nvarchar(255),
	@password nvarchar(255),
	@dkimId uniqueidentifier
AS
	SET NOCOUNT ON
	UPDATE dbo.SendOption SET so_max_send = @maxSend, so_retry_intv = @retryIntv, so_flag = @flag, so_helo_domain = @helo,
		so_out_server = @ip, so_out_port = @port, so_out_authuser = @authId, so_out_authpwd = @password,
		dk_id = CASE WHEN @dkimId = '00000000-0000-0000-0000-000000000000' THEN NULL ELSE @dkimId END
	WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[SendOptionUpdateStatus]') IS NOT NULL DROP PROCEDURE [dbo].[SendOptionUpdateStatus]
GO
CREATE PROCEDURE [dbo].[SendOptionUpdateStatus]
	@cid uniqueidentifier,
	@status int
AS
	SET NOCOUNT ON
	UPDATE dbo.SendOption SET so_status = @status WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[SendOptionUpdateSchedule]') IS NOT NULL DROP PROCEDURE [dbo].[SendOptionUpdateSchedule]
GO
CREATE PROCEDURE [dbo].[SendOptionUpdateSchedule]
	@cid uniqueidentifier,
	@schedule datetime
AS
	SET NOCOUNT ON
	UPDATE dbo.SendOption SET so_schedule = @schedule WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[SendOptionUpdateSetFlag]') IS NOT NULL DROP PROCEDURE [dbo].[SendOptionUpdateSetFlag]
GO
CREATE PROCEDURE [dbo].[SendOptionUpdateSetFlag]
	@cid uniqueidentifier,
	@flag int
AS
	SET NOCOUNT ON
	UPDATE dbo.SendOption SET so_flag = so_flag | @flag WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[SendOptionUpdateUnSetFlag]') IS NOT NULL DROP PROCEDURE [dbo].[SendOptionUpdateUnSetFlag]
GO
CREATE PROCEDURE [dbo].[SendOptionUpdateUnSetFlag]
	@cid uniqueidentifier,
	@flag int
AS
	SET NOCOUNT ON
	UPDATE dbo.SendOption SET so_flag = so_flag & ~@flag WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[SendOptionUpdateDkim]') IS NOT NULL DROP PROCEDURE [dbo].[SendOptionUpdateDkim]
GO
CREATE PROCEDURE [dbo].[SendOptionUpdateDkim]
	@cid uniqueidentifier,
	@dkimId uniqueidentifier
AS
	SET NOCOUNT ON
	UPDATE dbo.SendOption SET dk_id = CASE WHEN @dkimId = '00000000-0000-0000-0000-000000000000' THEN NULL ELSE @dkimId END WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[CampaignTargetDataSourceUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignTargetDataSourceUpdate]
GO
CREATE PROCEDURE [dbo].[CampaignTargetDataSourceUpdate]
	@cid uniqueidentifier,
	@connStr nvarchar(200),
	@query ntext
AS
	SET NOCOUNT ON
	UPDATE dbo.CampaignTarget SET ct_connstr = @connStr, ct_query = @query WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[CampaignTargetSendUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignTargetSendUpdate]
GO
CREATE PROCEDURE [dbo].[CampaignTargetSendUpdate]
	@cid uniqueidentifier,
	@useTrace int,
	@traceUrl nvarchar(200),
	@testToAddr nvarchar(128)
AS
	SET NOCOUNT ON
	UPDATE dbo.CampaignTarget SET ct_trace = @useTrace, ct_trace_url = @traceUrl, ct_test_toaddr = @testToAddr WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[CampaignTargetUpdateTestToAddr]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignTargetUpdateTestToAddr]
GO
CREATE PROCEDURE [dbo].[CampaignTargetUpdateTestToAddr]
	@cid uniqueidentifier,
	@testToAddr nvarchar(128)
AS
	SET NOCOUNT ON
	UPDATE dbo.CampaignTarget SET ct_test_toaddr = @testToAddr WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[CampaignTargetFinalHtmlBodyUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignTargetFinalHtmlBodyUpdate]
GO
CREATE PROCEDURE [dbo].[CampaignTargetFinalHtmlBodyUpdate]
	@cid uniqueidentifier,
	@finalHtmlBody ntext
AS
	SET NOCOUNT ON
	UPDATE dbo.CampaignTarget SET ct_final_htmlbody = @finalHtmlBody WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[CampaignTargetSecureMailUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignTargetSecureMailUpdate]
GO
CREATE PROCEDURE [dbo].[CampaignTargetSecureMailUpdate]
	@cid uniqueidentifier,
	@activexTemplate ntext,
	@pwdField nvarchar(100),
	@pwdHint nvarchar(200),
	@pwdFail nvarchar(200),
	@encryptBody ntext
AS
	SET NOCOUNT ON
	UPDATE dbo.CampaignTarget SET ct_activex_template = @activexTemplate, ct_pwd_field = @pwdField, ct_pwd_hint = @pwdHint,
		ct_pwd_fail = @pwdFail, ct_encrypt_body = @encryptBody
	WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[CampaignTestLogSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignTestLogSelectById]
GO
CREATE PROCEDURE [dbo].[CampaignTestLogSelectById]
	@cid uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT c_id, tl_time, tl_to, tl_errtype, tl_errcode, tl_errmsg FROM dbo.CampaignTestLog WHERE c_id = @cid ORDER BY tl_time
GO

IF OBJECT_ID('[dbo].[CampaignTestLogDelete]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignTestLogDelete]
GO
CREATE PROCEDURE [dbo].[CampaignTestLogDelete]
	@cid uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.CampaignTestLog WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[EventLogSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[EventLogSelectById]
GO
CREATE PROCEDURE [dbo].[EventLogSelectById]
	@campaignId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT el_id, c_id, el_time, el_type, el_msg FROM dbo.EventLog WHERE c_id = @campaignId ORDER BY el_time DESC
GO

IF OBJECT_ID('[dbo].[CampaignLinkInsert]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignLinkInsert]
GO
CREATE PROCEDURE [dbo].[CampaignLinkInsert]
	@cid uniqueidentifier,
	@clid uniqueidentifier,
	@name nvarchar(500),
	@desturl nvarchar(1500)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.CampaignLink (cl_id, c_id, cl_name, cl_desturl) VALUES (@clid, @cid, @name, @desturl)
GO

IF OBJECT_ID('[dbo].[CampaignLinkUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignLinkUpdate]
GO
CREATE PROCEDURE [dbo].[CampaignLinkUpdate]
	@clid uniqueidentifier,
	@name nvarchar(500),
	@desturl nvarchar(1500)
AS
	SET NOCOUNT ON
	UPDATE dbo.CampaignLink SET cl_name = @name, cl_desturl = @desturl WHERE cl_id = @clid
GO

IF OBJECT_ID('[dbo].[CampaignLinkSelectByCid]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignLinkSelectByCid]
GO
CREATE PROCEDURE [dbo].[CampaignLinkSelectByCid]
	@cid uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT cl_id, c_id, cl_name, cl_desturl FROM dbo.CampaignLink WHERE c_id = @cid ORDER BY cl_name
GO

IF OBJECT_ID('[dbo].[SendLogSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[SendLogSelectAll]
GO
CREATE PROCEDURE [dbo].[SendLogSelectAll]
	@cno int,
	@subQuery nvarchar(500)
AS
	SET NOCOUNT ON
	DECLARE @t nvarchar(30)
	SET @t = N'dbo.SendLog_' + CAST(@cno AS nvarchar(10))
	EXEC (N'SELECT COUNT(*) FROM ' + @t + N' WHERE ' + @subQuery)
	EXEC (N'SELECT * FROM ' + @t + N' WHERE ' + @subQuery + N' ORDER BY sl_time DESC')
GO

IF OBJECT_ID('[dbo].[SendLogSelectSummary]') IS NOT NULL DROP PROCEDURE [dbo].[SendLogSelectSummary]
GO
CREATE PROCEDURE [dbo].[SendLogSelectSummary]
	@cno int,
	@beginDate datetime,
	@endDate datetime
AS
	SET NOCOUNT ON
	DECLARE @sql nvarchar(1000)
	SET @sql = N'SELECT sl_errtype, sl_read, COUNT(*) AS sl_count FROM dbo.SendLog_' + CAST(@cno AS nvarchar(10))
		+ N' WHERE (@b IS NULL OR sl_time >= @b) AND (@e IS NULL OR sl_time < @e) GROUP BY sl_errtype, sl_read'
	EXEC sp_executesql @sql, N'@b datetime, @e datetime', @beginDate, @endDate
GO

IF OBJECT_ID('[dbo].[SendLogSelectByDate]') IS NOT NULL DROP PROCEDURE [dbo].[SendLogSelectByDate]
GO
CREATE PROCEDURE [dbo].[SendLogSelectByDate]
	@cno int,
	@beginDate datetime,
	@endDate datetime
AS
	SET NOCOUNT ON
	DECLARE @sql nvarchar(1000)
	SET @sql = N'SELECT sl_time, sl_errtype, sl_bytes, sl_read FROM dbo.SendLog_' + CAST(@cno AS nvarchar(10))
		+ N' WHERE sl_time >= @b AND sl_time < @e ORDER BY sl_time'
	EXEC sp_executesql @sql, N'@b datetime, @e datetime', @beginDate, @endDate
GO

IF OBJECT_ID('[dbo].[SendLogSelectByHour]') IS NOT NULL DROP PROCEDURE [dbo].[SendLogSelectByHour]
GO
CREATE PROCEDURE [dbo].[SendLogSelectByHour]
	@cno int,
	@beginDate datetime,
	@endDate datetime
AS
	SET NOCOUNT ON
	DECLARE @sql nvarchar(1000)
	SET @sql = N'SELECT CAST(DATEPART(hh, sl_time) AS tinyint) AS sl_hh, sl_errtype, sl_read, COUNT(*) AS sl_count FROM dbo.SendLog_' + CAST(@cno AS nvarchar(10))
		+ N' WHERE (@b IS NULL OR sl_time >= @b) AND (@e IS NULL OR sl_time < @e) GROUP BY DATEPART(hh, sl_time), sl_errtype, sl_read'
	EXEC sp_executesql @sql, N'@b datetime, @e datetime', @beginDate, @endDate
GO

IF OBJECT_ID('[dbo].[SendLogSelectByToDomain]') IS NOT NULL DROP PROCEDURE [dbo].[SendLogSelectByToDomain]
GO
CREATE PROCEDURE [dbo].[SendLogSelectByToDomain]
	@cno int,
	@beginDate datetime,
	@endDate datetime,
	@rangeQuery nvarchar(100)
AS
	SET NOCOUNT ON
	DECLARE @sql nvarchar(1000)
	SET @sql = N'SELECT sl_to_domain, sl_errtype, sl_read, COUNT(*) AS sl_count, CAST(SUM(sl_bytes) AS bigint) AS sl_bytes FROM dbo.SendLog_' + CAST(@cno AS nvarchar(10))
		+ N' WHERE (@b IS NULL OR sl_time >= @b) AND (@e IS NULL OR sl_time < @e) AND ' + @rangeQuery
		+ N' GROUP BY sl_to_domain, sl_errtype, sl_read ORDER BY sl_to_domain'
	EXEC sp_executesql @sql, N'@b datetime, @e datetime', @beginDate, @endDate
GO

IF OBJECT_ID('[dbo].[SendLogSelectByErrDomain]') IS NOT NULL DROP PROCEDURE [dbo].[SendLogSelectByErrDomain]
GO
CREATE PROCEDURE [dbo].[SendLogSelectByErrDomain]
	@cno int,
	@beginDate datetime,
	@endDate datetime,
	@rangeQuery nvarchar(100)
AS
	SET NOCOUNT ON
	DECLARE @sql nvarchar(1000)
	SET @sql = N'SELECT sl_to_domain, sl_errtype, COUNT(*) AS sl_count FROM dbo.SendLog_' + CAST(@cno AS nvarchar(10))
		+ N' WHERE sl_errtype <> 0 AND (@b IS NULL OR sl_time >= @b) AND (@e IS NULL OR sl_time < @e) AND ' + @rangeQuery
		+ N' GROUP BY sl_to_domain, sl_errtype ORDER BY sl_to_domain'
	EXEC sp_executesql @sql, N'@b datetime, @e datetime', @beginDate, @endDate
GO

IF OBJECT_ID('[dbo].[SendLogSelectErrorAll]') IS NOT NULL DROP PROCEDURE [dbo].[SendLogSelectErrorAll]
GO
CREATE PROCEDURE [dbo].[SendLogSelectErrorAll]
	@cno int,
	@topCount int,
	@beginDate datetime,
	@endDate datetime
AS
	SET NOCOUNT ON
	DECLARE @sql nvarchar(1000)
	SET @sql = N'SELECT TOP (@n) sl_msgid, sl_time, sl_to, sl_errtype, sl_errcode FROM dbo.SendLog_' + CAST(@cno AS nvarchar(10))
		+ N' WHERE sl_errtype <> 0 AND (@b IS NULL OR sl_time >= @b) AND (@e IS NULL OR sl_time < @e) ORDER BY sl_time DESC'
	EXEC sp_executesql @sql, N'@n int, @b datetime, @e datetime', @topCount, @beginDate, @endDate
GO

IF OBJECT_ID('[dbo].[SendLogDetailSelectByMsgId]') IS NOT NULL DROP PROCEDURE [dbo].[SendLogDetailSelectByMsgId]
GO
CREATE PROCEDURE [dbo].[SendLogDetailSelectByMsgId]
	@cno int,
	@msgId uniqueidentifier
AS
	SET NOCOUNT ON
	DECLARE @sql nvarchar(1000)
	SET @sql = N'SELECT sl_msgid, sld_errtype, sld_errcode, sld_errmsg FROM dbo.SendLogDetail_' + CAST(@cno AS nvarchar(10)) + N' WHERE sl_msgid = @m'
	EXEC sp_executesql @sql, N'@m uniqueidentifier', @msgId
GO

IF OBJECT_ID('[dbo].[SendLogDetailSelectByDomain]') IS NOT NULL DROP PROCEDURE [dbo].[SendLogDetailSelectByDomain]
GO
CREATE PROCEDURE [dbo].[SendLogDetailSelectByDomain]
	@cno int,
	@toDomain nvarchar(64),
	@topCount int,
	@beginDate datetime,
	@endDate datetime
AS
	SET NOCOUNT ON
	DECLARE @n nvarchar(10)
	DECLARE @sql nvarchar(1000)
	SET @n = CAST(@cno AS nvarchar(10))
	SET @sql = N'SELECT TOP (@top) s.sl_msgid, s.sl_time, s.sl_to, d.sld_errtype, d.sld_errcode, d.sld_errmsg FROM dbo.SendLog_' + @n
		+ N' s INNER JOIN dbo.SendLogDetail_' + @n + N' d ON d.sl_msgid = s.sl_msgid'
		+ N' WHERE s.sl_to_domain = @d AND (@b IS NULL OR s.sl_time >= @b) AND (@e IS NULL OR s.sl_time < @e) ORDER BY s.sl_time DESC'
	EXEC sp_executesql @sql, N'@d nvarchar(64), @top int, @b datetime, @e datetime', @toDomain, @topCount, @beginDate, @endDate
GO

IF OBJECT_ID('[dbo].[LinkClickLogSelectClickCount]') IS NOT NULL DROP PROCEDURE [dbo].[LinkClickLogSelectClickCount]
GO
CREATE PROCEDURE [dbo].[LinkClickLogSelectClickCount]
	@cno int
AS
	SET NOCOUNT ON
	DECLARE @sql nvarchar(1000)
	SET @sql = N'SELECT l.cl_id, l.cl_name, l.cl_desturl, (SELECT COUNT(*) FROM dbo.LinkClickLog_' + CAST(@cno AS nvarchar(10)) + N' k WHERE k.cl_id = l.cl_id) AS clickcount,'
		+ N' (SELECT COUNT(DISTINCT k.sl_msgid) FROM dbo.LinkClickLog_' + CAST(@cno AS nvarchar(10)) + N' k WHERE k.cl_id = l.cl_id) AS visitcount'
		+ N' FROM dbo.CampaignLink l INNER JOIN dbo.Campaign c ON c.c_id = l.c_id WHERE c.c_no = @c ORDER BY l.cl_name'
	EXEC sp_executesql @sql, N'@c int', @cno
GO

IF OBJECT_ID('[dbo].[LinkClickLogSelectMsgId]') IS NOT NULL DROP PROCEDURE [dbo].[LinkClickLogSelectMsgId]
GO
CREATE PROCEDURE [dbo].[LinkClickLogSelectMsgId]
	@cno int,
	@clId uniqueidentifier,
	@subQuery nvarchar(500)
AS
	SET NOCOUNT ON
	DECLARE @n nvarchar(10)
	DECLARE @from nvarchar(1000)
	DECLARE @sql nvarchar(2000)
	SET @n = CAST(@cno AS nvarchar(10))
	SET @from = N' FROM dbo.LinkClickLog_' + @n + N' a INNER JOIN dbo.SendLog_' + @n + N' b ON b.sl_msgid = a.sl_msgid WHERE a.cl_id = @c AND ' + @subQuery
	SET @sql = N'SELECT COUNT(DISTINCT a.sl_msgid)' + @from
	EXEC sp_executesql @sql, N'@c uniqueidentifier', @clId
	SET @sql = N'SELECT b.sl_msgid, b.sl_time, b.sl_from, b.sl_to, b.sl_read_time, MAX(a.cl_clicktime) AS cl_clicktime, COUNT(*) AS cl_clickcount' + @from
		+ N' GROUP BY b.sl_msgid, b.sl_time, b.sl_from, b.sl_to, b.sl_read_time ORDER BY MAX(a.cl_clicktime) DESC'
	EXEC sp_executesql @sql, N'@c uniqueidentifier', @clId
GO

IF OBJECT_ID('[dbo].[LinkClickLogSelectByDomain]') IS NOT NULL DROP PROCEDURE [dbo].[LinkClickLogSelectByDomain]
GO
CREATE PROCEDURE [dbo].[LinkClickLogSelectByDomain]
	@cno int,
	@clId uniqueidentifier
AS
	SET NOCOUNT ON
	DECLARE @n nvarchar(10)
	DECLARE @from nvarchar(1000)
	DECLARE @sql nvarchar(2000)
	SET @n = CAST(@cno AS nvarchar(10))
	SET @from = N' FROM dbo.LinkClickLog_' + @n + N' a INNER JOIN dbo.SendLog_' + @n + N' b ON b.sl_msgid = a.sl_msgid WHERE a.cl_id = @c'
	SET @sql = N'SELECT COUNT(DISTINCT b.sl_to_domain)' + @from
	EXEC sp_executesql @sql, N'@c uniqueidentifier', @clId
	SET @sql = N'SELECT b.sl_to_domain, COUNT(DISTINCT a.sl_msgid) AS visit, COUNT(*) AS clicks' + @from
		+ N' GROUP BY b.sl_to_domain ORDER BY COUNT(*) DESC, b.sl_to_domain'
	EXEC sp_executesql @sql, N'@c uniqueidentifier', @clId
GO

IF OBJECT_ID('[dbo].[LinkClickLogInsert]') IS NOT NULL DROP PROCEDURE [dbo].[LinkClickLogInsert]
GO
CREATE PROCEDURE [dbo].[LinkClickLogInsert]
	@cno int,
	@msgId uniqueidentifier,
	@clId uniqueidentifier,
	@clickTime datetime
AS
	SET NOCOUNT ON
	DECLARE @sql nvarchar(1000)
	SET @sql = N'INSERT INTO dbo.LinkClickLog_' + CAST(@cno AS nvarchar(10)) + N' (sl_msgid, cl_id, cl_clicktime) VALUES (@m, @c, @t)'
	EXEC sp_executesql @sql, N'@m uniqueidentifier, @c uniqueidentifier, @t datetime', @msgId, @clId, @clickTime
GO

IF OBJECT_ID('[dbo].[SendLogSetReadTime]') IS NOT NULL DROP PROCEDURE [dbo].[SendLogSetReadTime]
GO
CREATE PROCEDURE [dbo].[SendLogSetReadTime]
	@cno int,
	@msgId uniqueidentifier,
	@readTime datetime
AS
	SET NOCOUNT ON
	DECLARE @sql nvarchar(1000)
	SET @sql = N'UPDATE dbo.SendLog_' + CAST(@cno AS nvarchar(10)) + N' SET sl_read = 1, sl_read_time = ISNULL(sl_read_time, @t) WHERE sl_msgid = @m'
	EXEC sp_executesql @sql, N'@m uniqueidentifier, @t datetime', @msgId, @readTime
GO

IF OBJECT_ID('[dbo].[SendQueueSelectAllTop]') IS NOT NULL DROP PROCEDURE [dbo].[SendQueueSelectAllTop]
GO
CREATE PROCEDURE [dbo].[SendQueueSelectAllTop]
	@cno int
AS
	SET NOCOUNT ON
	EXEC (N'SELECT TOP 1000 sq_msgid, sq_flag, sq_size FROM dbo.SendQueue_' + CAST(@cno AS nvarchar(10)))
GO

IF OBJECT_ID('[dbo].[CampaignLinkSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignLinkSelectById]
GO
CREATE PROCEDURE [dbo].[CampaignLinkSelectById]
	@clid uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT cl_id, c_id, cl_name, cl_desturl FROM dbo.CampaignLink WHERE cl_id = @clid
GO

IF OBJECT_ID('[dbo].[CampaignAttachInsert]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignAttachInsert]
GO
CREATE PROCEDURE [dbo].[CampaignAttachInsert]
	@cid uniqueidentifier,
	@caid uniqueidentifier,
	@fileName nvarchar(200),
	@fileSize int,
	@pointer binary(16) OUTPUT
AS
	SET NOCOUNT ON
	INSERT INTO dbo.CampaignAttach (ca_id, c_id, ca_filename, ca_filesize, ca_attach) VALUES (@caid, @cid, @fileName, @fileSize, 0x)
	SELECT @pointer = TEXTPTR(ca_attach) FROM dbo.CampaignAttach WHERE ca_id = @caid
GO

IF OBJECT_ID('[dbo].[CampaignAttachDelete]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignAttachDelete]
GO
CREATE PROCEDURE [dbo].[CampaignAttachDelete]
	@caid uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.CampaignAttach WHERE ca_id = @caid
GO

IF OBJECT_ID('[dbo].[CampaignAttachSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[CampaignAttachSelectById]
GO
CREATE PROCEDURE [dbo].[CampaignAttachSelectById]
	@cid uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ca_id, c_id, ca_filename, ca_filesize FROM dbo.CampaignAttach WHERE c_id = @cid ORDER BY ca_filename
GO

IF OBJECT_ID('[dbo].[SendLogGetTotalCount]') IS NOT NULL DROP PROCEDURE [dbo].[SendLogGetTotalCount]
GO
CREATE PROCEDURE [dbo].[SendLogGetTotalCount]
	@cno int,
	@count int OUTPUT
AS
	SET NOCOUNT ON
	DECLARE @sql nvarchar(200)
	SET @sql = N'SELECT @c = COUNT(*) FROM dbo.SendLog_' + CAST(@cno AS nvarchar(10))
	EXEC sp_executesql @sql, N'@c int OUTPUT', @c = @count OUTPUT
GO

IF OBJECT_ID('[dbo].[SendQueueLength]') IS NOT NULL DROP PROCEDURE [dbo].[SendQueueLength]
GO
CREATE PROCEDURE [dbo].[SendQueueLength]
	@cno int
AS
	SET NOCOUNT ON
	DECLARE @sql nvarchar(200)
	SET @sql = N'SELECT COUNT(*) AS sq_size FROM dbo.SendQueue_' + CAST(@cno AS nvarchar(10))
	EXEC sp_executesql @sql
GO

IF OBJECT_ID('[dbo].[SendQueueDeleteAll]') IS NOT NULL DROP PROCEDURE [dbo].[SendQueueDeleteAll]
GO
CREATE PROCEDURE [dbo].[SendQueueDeleteAll]
	@cno int
AS
	SET NOCOUNT ON
	EXEC (N'DELETE FROM dbo.SendQueue_' + CAST(@cno AS nvarchar(10)))
GO

IF OBJECT_ID('[dbo].[SendLogDeleteAll]') IS NOT NULL DROP PROCEDURE [dbo].[SendLogDeleteAll]
GO
CREATE PROCEDURE [dbo].[SendLogDeleteAll]
	@cno int
AS
	SET NOCOUNT ON
	DECLARE @n nvarchar(10)
	SET @n = CAST(@cno AS nvarchar(10))
	EXEC (N'DELETE FROM dbo.SendLogDetail_' + @n)
	EXEC (N'DELETE FROM dbo.LinkClickLog_' + @n)
	EXEC (N'DELETE FROM dbo.SendLog_' + @n)
GO

IF OBJECT_ID('[dbo].[GlobalConfigGetValue]') IS NOT NULL DROP PROCEDURE [dbo].[GlobalConfigGetValue]
GO
CREATE PROCEDURE [dbo].[GlobalConfigGetValue]
	@attrName nvarchar(40),
	@attrValue nvarchar(260) OUTPUT
AS
	SET NOCOUNT ON
	SELECT @attrValue = gc_attrvalue FROM dbo.GlobalConfig WHERE gc_attrname = @attrName
GO

IF OBJECT_ID('[dbo].[CommandQueueInsert]') IS NOT NULL DROP PROCEDURE [dbo].[CommandQueueInsert]
GO
CREATE PROCEDURE [dbo].[CommandQueueInsert]
	@cmdName nvarchar(40),
	@cmdParam1 nvarchar(200),
	@cmdParam2 nvarchar(200)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.CommandQueue (cq_command, cq_param1, cq_param2) VALUES (@cmdName, @cmdParam1, @cmdParam2)
GO

IF OBJECT_ID('[dbo].[DkimOptionSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[DkimOptionSelectAll]
GO
CREATE PROCEDURE [dbo].[DkimOptionSelectAll]
AS
	SET NOCOUNT ON
	SELECT dk_id, dk_domain, dk_selector, dk_privatekey, dk_publickey FROM dbo.DkimOption ORDER BY dk_domain, dk_selector
GO

IF OBJECT_ID('[dbo].[DkimOptionSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[DkimOptionSelectById]
GO
CREATE PROCEDURE [dbo].[DkimOptionSelectById]
	@dkId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT dk_id, dk_domain, dk_selector, dk_privatekey, dk_publickey FROM dbo.DkimOption WHERE dk_id = @dkId
GO

IF OBJECT_ID('[dbo].[AddrBookSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[AddrBookSelectAll]
GO
CREATE PROCEDURE [dbo].[AddrBookSelectAll]
AS
	SET NOCOUNT ON
	SELECT ab_id, ab_name, ab_desc, ab_ownerid, ab_count, ab_public FROM dbo.AddrBook ORDER BY ab_name
GO

IF OBJECT_ID('[dbo].[AddrBookSelectByOwnerId]') IS NOT NULL DROP PROCEDURE [dbo].[AddrBookSelectByOwnerId]
GO
CREATE PROCEDURE [dbo].[AddrBookSelectByOwnerId]
	@ownerId nvarchar(60)
AS
	SET NOCOUNT ON
	SELECT ab_id, ab_name, ab_desc, ab_ownerid, ab_count, ab_public FROM dbo.AddrBook WHERE ab_ownerid = @ownerId OR ab_public <> 0 ORDER BY ab_name
GO

IF OBJECT_ID('[dbo].[ContactSubscribeUpdateByEmail]') IS NOT NULL DROP PROCEDURE [dbo].[ContactSubscribeUpdateByEmail]
GO
CREATE PROCEDURE [dbo].[ContactSubscribeUpdateByEmail]
	@abId uniqueidentifier,
	@email nvarchar(128)
AS
	SET NOCOUNT ON
	UPDATE dbo.Contact SET c_subscribe = 0 WHERE ab_id = @abId AND c_email = @email
GO

IF OBJECT_ID('[dbo].[ContactSubscribeUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[ContactSubscribeUpdate]
GO
CREATE PROCEDURE [dbo].[ContactSubscribeUpdate]
	@email nvarchar(128),
	@subscribe int
AS
	SET NOCOUNT ON
	UPDATE dbo.Contact SET c_subscribe = @subscribe WHERE c_email = @email
GO

IF OBJECT_ID('[dbo].[TemplateSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[TemplateSelectAll]
GO
CREATE PROCEDURE [dbo].[TemplateSelectAll]
AS
	SET NOCOUNT ON
	SELECT tp_id, tp_name, tp_content, tp_ownerid, tp_public FROM dbo.Template ORDER BY tp_name
GO

IF OBJECT_ID('[dbo].[TemplateSelectByOwnerId]') IS NOT NULL DROP PROCEDURE [dbo].[TemplateSelectByOwnerId]
GO
CREATE PROCEDURE [dbo].[TemplateSelectByOwnerId]
	@ownerId nvarchar(60)
AS
	SET NOCOUNT ON
	SELECT tp_id, tp_name, tp_content, tp_ownerid, tp_public FROM dbo.Template WHERE tp_ownerid = @ownerId OR tp_public <> 0 ORDER BY tp_name
GO

IF OBJECT_ID('[dbo].[TemplateSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[TemplateSelectById]
GO
CREATE PROCEDURE [dbo].[TemplateSelectById]
	@templateId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT tp_id, tp_name, tp_content, tp_ownerid, tp_public FROM dbo.Template WHERE tp_id = @templateId
GO

-- == DomainAdmin ==
IF OBJECT_ID('[dbo].[McDomainSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainSelectById]
GO
CREATE PROCEDURE [dbo].[McDomainSelectById]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT dm_id, dm_name, dm_desc, dm_default, dm_maxuser, dm_maxmbox, dm_maxfbox FROM dbo.McDomain WHERE dm_id = @dmId
GO

IF OBJECT_ID('[dbo].[McDomainSelectByUser]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainSelectByUser]
GO
CREATE PROCEDURE [dbo].[McDomainSelectByUser]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT d.dm_id, d.dm_name, d.dm_desc, d.dm_default, d.dm_maxuser, d.dm_maxmbox, d.dm_maxfbox FROM dbo.McDomain d INNER JOIN dbo.McDomainUser u ON u.dm_id = d.dm_id
		WHERE u.du_id = @duId
GO

IF OBJECT_ID('[dbo].[McDomainUserSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserSelectById]
GO
CREATE PROCEDURE [dbo].[McDomainUserSelectById]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT du_id, dm_id, du_userId, du_name, du_pwd, du_status, du_forward, du_forwardList, du_permitMboxSize, du_usedMboxSize, du_SpamOption, du_permitProtocol, du_permitFboxSize, du_maxMsgSize, du_desc, du_pwdSetDate, du_etcflag, du_2ndUserId, du_pwdLen, du_pwdCategory, du_pwdAccountDup, du_otpSecret, du_imapclient, du_permitSentDaily, du_useSignature, du_textSignature, du_htmlSignature FROM dbo.McDomainUser
		WHERE du_id = @duId
GO

-- == Calendar ==
IF OBJECT_ID('[dbo].[McRsCalendarSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McRsCalendarSelectById]
GO
CREATE PROCEDURE [dbo].[McRsCalendarSelectById]
	@id uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT c_id, c_owner_id, c_name, c_desc, c_type, c_order FROM dbo.McRsCalendar WHERE c_id = @id
GO

IF OBJECT_ID('[dbo].[McRsCalendarSelectByUser]') IS NOT NULL DROP PROCEDURE [dbo].[McRsCalendarSelectByUser]
GO
CREATE PROCEDURE [dbo].[McRsCalendarSelectByUser]
	@userId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT c_id AS resourceId, c_name, c_owner_id, 268435455 AS accessFlag FROM dbo.McRsCalendar WHERE c_owner_id = @userId
	UNION ALL
	SELECT c.c_id AS resourceId, c.c_name, c.c_owner_id, r.accessFlag
	FROM dbo.McRsCalendar c INNER JOIN dbo.McResourceDomainUser r ON r.resourceId = c.c_id
	WHERE r.du_id = @userId AND c.c_owner_id <> @userId
GO

IF OBJECT_ID('[dbo].[McCalendarSelectByDate]') IS NOT NULL DROP PROCEDURE [dbo].[McCalendarSelectByDate]
GO
CREATE PROCEDURE [dbo].[McCalendarSelectByDate]
	@cId uniqueidentifier,
	@beginDate datetime,
	@endDate datetime
AS
	SET NOCOUNT ON
	SELECT ci_id, c_id, cr_id, ci_begin, ci_end, ci_subject, ci_place, ci_flag, ci_alertminute, ci_excepttime
	FROM dbo.McCalendar
	WHERE c_id = @cId AND ci_begin < @endDate AND ci_end > @beginDate
	ORDER BY ci_begin
GO

IF OBJECT_ID('[dbo].[McCalendarRecur2SelectByCalendarId]') IS NOT NULL DROP PROCEDURE [dbo].[McCalendarRecur2SelectByCalendarId]
GO
CREATE PROCEDURE [dbo].[McCalendarRecur2SelectByCalendarId]
	@calendarId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT cr_id, c_id, cr_type, cr_begin, cr_end, cr_subject, cr_memo, cr_place, cr_flag, cr_alertminute,
		cr_endtype, cr_occurrence, cr_until, cr_interval, cr_weekofmonth, cr_dayofweek, cr_monthofyear, cr_dayofmonth
	FROM dbo.McCalendarRecur2
	WHERE c_id = @calendarId
GO

-- == Organization ==
IF OBJECT_ID('[dbo].[McRsOrganizationInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McRsOrganizationInsert]
GO
CREATE PROCEDURE [dbo].[McRsOrganizationInsert]
	@ownerId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256)
AS
	SET NOCOUNT ON
	DECLARE @orId uniqueidentifier
	SET @orId = NEWID()
	INSERT INTO dbo.McRsOrganization (or_id, or_owner_id, or_name, or_desc) VALUES (@orId, @ownerId, @name, @desc)
	SELECT @orId
GO

IF OBJECT_ID('[dbo].[McRsOrganizationSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McRsOrganizationSelectById]
GO
CREATE PROCEDURE [dbo].[McRsOrganizationSelectById]
	@orId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT or_id, or_owner_id, or_name, or_desc FROM dbo.McRsOrganization WHERE or_id = @orId
GO

IF OBJECT_ID('[dbo].[McOrganizationSelectByOrId2]') IS NOT NULL DROP PROCEDURE [dbo].[McOrganizationSelectByOrId2]
GO
CREATE PROCEDURE [dbo].[McOrganizationSelectByOrId2]
	@orId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT o.orz_id, o.or_id, o.orz_parent, o.orz_type, o.orz_name, o.orz_member_id, o.ort_id, o.orz_vieworder, t.ort_name, t.ort_vieworder, u.du_userId
		FROM dbo.McOrganization o LEFT JOIN dbo.McOrgzTitle t ON o.ort_id = t.ort_id LEFT JOIN dbo.McDomainUser u ON o.orz_member_id = u.du_id
		WHERE o.or_id = @orId
GO

IF OBJECT_ID('[dbo].[McOrgzTitleInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McOrgzTitleInsert]
GO
CREATE PROCEDURE [dbo].[McOrgzTitleInsert]
	@orId uniqueidentifier,
	@name nvarchar(64),
	@viewOrder int
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McOrgzTitle (ort_id, or_id, ort_name, ort_vieworder) VALUES (NEWID(), @orId, @name, @viewOrder)
GO

IF OBJECT_ID('[dbo].[McOrgzTitleSelectByOrId]') IS NOT NULL DROP PROCEDURE [dbo].[McOrgzTitleSelectByOrId]
GO
CREATE PROCEDURE [dbo].[McOrgzTitleSelectByOrId]
	@orId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ort_id, or_id, ort_name, ort_vieworder FROM dbo.McOrgzTitle WHERE or_id = @orId ORDER BY ort_vieworder DESC, ort_name
GO

IF OBJECT_ID('[dbo].[UsOrgzCreatePart]') IS NOT NULL DROP PROCEDURE [dbo].[UsOrgzCreatePart]
GO
CREATE PROCEDURE [dbo].[UsOrgzCreatePart]
	@DomainId uniqueidentifier,
	@OrId uniqueidentifier,
	@PartName nvarchar(128),
	@ParentId uniqueidentifier,
	@ViewOrder int,
	@OrzId uniqueidentifier OUTPUT
AS
	SET NOCOUNT ON
	SET @OrzId = NEWID()
	INSERT INTO dbo.McOrganization (orz_id, or_id, orz_parent, orz_type, orz_name, orz_member_id, orz_vieworder)
		VALUES (@OrzId, @OrId, @ParentId, 1, @PartName, '00000000-0000-0000-0000-000000000000', @ViewOrder)
GO

IF OBJECT_ID('[dbo].[UsOrgzUpdatePart]') IS NOT NULL DROP PROCEDURE [dbo].[UsOrgzUpdatePart]
GO
CREATE PROCEDURE [dbo].[UsOrgzUpdatePart]
	@OrzId uniqueidentifier,
	@PartName nvarchar(128),
	@ViewOrder int
AS
	SET NOCOUNT ON
	UPDATE dbo.McOrganization SET orz_name = @PartName, orz_vieworder = ISNULL(@ViewOrder, orz_vieworder) WHERE orz_id = @OrzId
GO

IF OBJECT_ID('[dbo].[UsOrgzCreateMember]') IS NOT NULL DROP PROCEDURE [dbo].[UsOrgzCreateMember]
GO
CREATE PROCEDURE [dbo].[UsOrgzCreateMember]
	@DomainId uniqueidentifier,
	@OrId uniqueidentifier,
	@MemberName nvarchar(128),
	@MemberId uniqueidentifier,
	@ParentId uniqueidentifier,
	@TitleId uniqueidentifier,
	@OrzId uniqueidentifier OUTPUT
AS
	SET NOCOUNT ON
	SET @OrzId = NEWID()
	INSERT INTO dbo.McOrganization (orz_id, or_id, orz_parent, orz_type, orz_name, orz_member_id, ort_id)
		VALUES (@OrzId, @OrId, @ParentId, 2, @MemberName, @MemberId, @TitleId)
GO

IF OBJECT_ID('[dbo].[UsOrgzUpdateMember]') IS NOT NULL DROP PROCEDURE [dbo].[UsOrgzUpdateMember]
GO
CREATE PROCEDURE [dbo].[UsOrgzUpdateMember]
	@OrzId uniqueidentifier,
	@MemberName nvarchar(128),
	@TitleId uniqueidentifier
AS
	SET NOCOUNT ON
	UPDATE dbo.McOrganization SET orz_name = @MemberName, ort_id = @TitleId WHERE orz_id = @OrzId
GO

IF OBJECT_ID('[dbo].[UsOrgzDeleteItem]') IS NOT NULL DROP PROCEDURE [dbo].[UsOrgzDeleteItem]
GO
CREATE PROCEDURE [dbo].[UsOrgzDeleteItem]
	@OrzId uniqueidentifier
AS
	SET NOCOUNT ON
	DECLARE @childId uniqueidentifier
	SELECT TOP 1 @childId = orz_id FROM dbo.McOrganization WHERE orz_parent = @OrzId
	WHILE @childId IS NOT NULL
	BEGIN
		EXEC dbo.UsOrgzDeleteItem @childId
		SET @childId = NULL
		SELECT TOP 1 @childId = orz_id FROM dbo.McOrganization WHERE orz_parent = @OrzId
	END
	DELETE FROM dbo.McOrganization WHERE orz_id = @OrzId
GO

-- == Organization: the console's chart screens ==
IF OBJECT_ID('[dbo].[McRsOrganizationUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McRsOrganizationUpdate]
GO
CREATE PROCEDURE [dbo].[McRsOrganizationUpdate]
	@orId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256)
AS
	SET NOCOUNT ON
	UPDATE dbo.McRsOrganization SET or_name = @name, or_desc = @desc WHERE or_id = @orId
GO

IF OBJECT_ID('[dbo].[McRsOrganizationDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McRsOrganizationDelete]
GO
CREATE PROCEDURE [dbo].[McRsOrganizationDelete]
	@orId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McAccessGroupUser WHERE ag_id IN (SELECT orz_id FROM dbo.McOrganization WHERE or_id = @orId AND orz_type = 1)
	DELETE FROM dbo.McAccessGroup WHERE ag_id IN (SELECT orz_id FROM dbo.McOrganization WHERE or_id = @orId AND orz_type = 1)
	DELETE FROM dbo.McOrganization WHERE or_id = @orId
	DELETE FROM dbo.McOrgzTitle WHERE or_id = @orId
	DELETE FROM dbo.McResourceAccessGroup WHERE resourceId = @orId
	DELETE FROM dbo.McResourceDomainUser WHERE resourceId = @orId
	DELETE FROM dbo.McRsOrganization WHERE or_id = @orId
GO

IF OBJECT_ID('[dbo].[McOrganizationSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McOrganizationSelectById]
GO
CREATE PROCEDURE [dbo].[McOrganizationSelectById]
	@orzId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT orz_id, or_id, orz_parent, orz_type, orz_name, orz_member_id, ort_id, orz_vieworder, orz_extmailaddr, orz_referer
		FROM dbo.McOrganization WHERE orz_id = @orzId
GO

IF OBJECT_ID('[dbo].[McOrganizationSelectById2]') IS NOT NULL DROP PROCEDURE [dbo].[McOrganizationSelectById2]
GO
CREATE PROCEDURE [dbo].[McOrganizationSelectById2]
	@orzId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT o.orz_id, o.or_id, o.orz_parent, o.orz_type, o.orz_name, o.orz_member_id, o.ort_id, o.orz_vieworder, o.orz_extmailaddr, t.ort_name
		FROM dbo.McOrganization o LEFT JOIN dbo.McOrgzTitle t ON o.ort_id = t.ort_id WHERE o.orz_id = @orzId
GO

IF OBJECT_ID('[dbo].[McOrganizationInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McOrganizationInsert]
GO
CREATE PROCEDURE [dbo].[McOrganizationInsert]
	@orId uniqueidentifier,
	@name nvarchar(128),
	@type int,
	@memberId uniqueidentifier,
	@parentId uniqueidentifier
AS
	SET NOCOUNT ON
	DECLARE @orzId uniqueidentifier
	SET @orzId = NEWID()
	INSERT INTO dbo.McOrganization (orz_id, or_id, orz_parent, orz_type, orz_name, orz_member_id)
		VALUES (@orzId, @orId, @parentId, @type, @name, @memberId)
	SELECT @orzId
GO

IF OBJECT_ID('[dbo].[McOrganizationInsert4External]') IS NOT NULL DROP PROCEDURE [dbo].[McOrganizationInsert4External]
GO
CREATE PROCEDURE [dbo].[McOrganizationInsert4External]
	@orId uniqueidentifier,
	@name nvarchar(128),
	@extMailAddr nvarchar(256),
	@parentId uniqueidentifier
AS
	SET NOCOUNT ON
	DECLARE @orzId uniqueidentifier
	SET @orzId = NEWID()
	INSERT INTO dbo.McOrganization (orz_id, or_id, orz_parent, orz_type, orz_name, orz_member_id, orz_extmailaddr)
		VALUES (@orzId, @orId, @parentId, 3, @name, '00000000-0000-0000-0000-000000000000', @extMailAddr)
	SELECT @orzId
GO

IF OBJECT_ID('[dbo].[McOrganizationUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McOrganizationUpdate]
GO
CREATE PROCEDURE [dbo].[McOrganizationUpdate]
	@orzId uniqueidentifier,
	@name nvarchar(128),
	@parentId uniqueidentifier
AS
	SET NOCOUNT ON
	UPDATE dbo.McOrganization SET orz_name = ISNULL(@name, orz_name), orz_parent = ISNULL(@parentId, orz_parent) WHERE orz_id = @orzId
GO

IF OBJECT_ID('[dbo].[McOrganizationUpdate2]') IS NOT NULL DROP PROCEDURE [dbo].[McOrganizationUpdate2]
GO
CREATE PROCEDURE [dbo].[McOrganizationUpdate2]
	@orzId uniqueidentifier,
	@name nvarchar(128),
	@ortId uniqueidentifier,
	@viewOrder int
AS
	SET NOCOUNT ON
	UPDATE dbo.McOrganization SET orz_name = @name, ort_id = @ortId, orz_vieworder = @viewOrder WHERE orz_id = @orzId
GO

IF OBJECT_ID('[dbo].[McOrganizationUpdate3]') IS NOT NULL DROP PROCEDURE [dbo].[McOrganizationUpdate3]
GO
CREATE PROCEDURE [dbo].[McOrganizationUpdate3]
	@orzId uniqueidentifier,
	@name nvarchar(128),
	@viewOrder int = NULL,
	@extMailAddr nvarchar(256) = NULL,
	@ortId uniqueidentifier = NULL
AS
	SET NOCOUNT ON
	UPDATE dbo.McOrganization SET orz_name = @name, orz_vieworder = ISNULL(@viewOrder, orz_vieworder),
		orz_extmailaddr = ISNULL(@extMailAddr, orz_extmailaddr), ort_id = ISNULL(@ortId, ort_id)
		WHERE orz_id = @orzId
GO

IF OBJECT_ID('[dbo].[McOrganizationUpdateReferer]') IS NOT NULL DROP PROCEDURE [dbo].[McOrganizationUpdateReferer]
GO
CREATE PROCEDURE [dbo].[McOrganizationUpdateReferer]
	@orzId uniqueidentifier,
	@referer nvarchar(512)
AS
	SET NOCOUNT ON
	UPDATE dbo.McOrganization SET orz_referer = @referer WHERE orz_id = @orzId
GO

IF OBJECT_ID('[dbo].[McOrganizationDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McOrganizationDelete]
GO
CREATE PROCEDURE [dbo].[McOrganizationDelete]
	@orzId uniqueidentifier
AS
	SET NOCOUNT ON
	EXEC dbo.UsOrgzDeleteItem @orzId
GO

IF OBJECT_ID('[dbo].[McOrgzTitleUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McOrgzTitleUpdate]
GO
CREATE PROCEDURE [dbo].[McOrgzTitleUpdate]
	@ortId uniqueidentifier,
	@name nvarchar(64),
	@viewOrder int
AS
	SET NOCOUNT ON
	UPDATE dbo.McOrgzTitle SET ort_name = @name, ort_vieworder = @viewOrder WHERE ort_id = @ortId
GO

IF OBJECT_ID('[dbo].[McOrgzTitleDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McOrgzTitleDelete]
GO
CREATE PROCEDURE [dbo].[McOrgzTitleDelete]
	@ortId uniqueidentifier
AS
	SET NOCOUNT ON
	UPDATE dbo.McOrganization SET ort_id = NULL WHERE ort_id = @ortId
	DELETE FROM dbo.McOrgzTitle WHERE ort_id = @ortId
GO

IF OBJECT_ID('[dbo].[McAccessGroupInsertByOrgz]') IS NOT NULL DROP PROCEDURE [dbo].[McAccessGroupInsertByOrgz]
GO
CREATE PROCEDURE [dbo].[McAccessGroupInsertByOrgz]
	@dmId uniqueidentifier,
	@orzId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McAccessGroup (ag_id, dm_id, ag_name, ag_desc, ag_type) VALUES (@orzId, @dmId, @name, @desc, 7)
GO

IF OBJECT_ID('[dbo].[McUserFilterSelectByUser]') IS NOT NULL DROP PROCEDURE [dbo].[McUserFilterSelectByUser]
GO
CREATE PROCEDURE [dbo].[McUserFilterSelectByUser]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT uf_id, du_id, uf_sequence, uf_name, uf_apply, uf_type, uf_field, uf_keyword, uf_operator, uf_action, uf_actionparam
		FROM dbo.McUserFilter WHERE du_id = @duId ORDER BY uf_sequence
GO

IF OBJECT_ID('[dbo].[McUserFilterInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McUserFilterInsert]
GO
CREATE PROCEDURE [dbo].[McUserFilterInsert]
	@duId uniqueidentifier,
	@name nvarchar(64),
	@apply bit,
	@type int,
	@field int,
	@keyword nvarchar(256),
	@op int,
	@action int,
	@actionParam nvarchar(256)
AS
	SET NOCOUNT ON
	DECLARE @ufId uniqueidentifier
	DECLARE @seq int
	SET @ufId = NEWID()
	SELECT @seq = ISNULL(MAX(uf_sequence), 0) + 1 FROM dbo.McUserFilter WHERE du_id = @duId
	INSERT INTO dbo.McUserFilter (uf_id, du_id, uf_sequence, uf_name, uf_apply, uf_type, uf_field, uf_keyword, uf_operator, uf_action, uf_actionparam)
		VALUES (@ufId, @duId, @seq, @name, @apply, @type, @field, @keyword, @op, @action, @actionParam)
	SELECT @ufId
GO

-- == Mailbox ==
IF OBJECT_ID('[dbo].[McMailboxFolderSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McMailboxFolderSelectById]
GO
CREATE PROCEDURE [dbo].[McMailboxFolderSelectById]
	@mdId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT md_id, mb_id, md_name, md_parent FROM dbo.McMailboxFolder WHERE md_id = @mdId
GO

IF OBJECT_ID('[dbo].[McMailboxFolderSelectByMbId]') IS NOT NULL DROP PROCEDURE [dbo].[McMailboxFolderSelectByMbId]
GO
CREATE PROCEDURE [dbo].[McMailboxFolderSelectByMbId]
	@mbId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT md_id, mb_id, md_name, md_parent FROM dbo.McMailboxFolder WHERE mb_id = @mbId ORDER BY md_name
GO

IF OBJECT_ID('[dbo].[McMailboxFolderInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McMailboxFolderInsert]
GO
CREATE PROCEDURE [dbo].[McMailboxFolderInsert]
	@mbId uniqueidentifier,
	@name nvarchar(128),
	@parentId uniqueidentifier
AS
	SET NOCOUNT ON
	DECLARE @mdId uniqueidentifier
	SET @mdId = NEWID()
	INSERT INTO dbo.McMailboxFolder (md_id, mb_id, md_name, md_parent) VALUES (@mdId, @mbId, @name, @parentId)
	SELECT @mdId
GO

IF OBJECT_ID('[dbo].[McMailboxMsgInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McMailboxMsgInsert]
GO
CREATE PROCEDURE [dbo].[McMailboxMsgInsert]
	@mmId uniqueidentifier,
	@mbId uniqueidentifier,
	@mdId uniqueidentifier,
	@fgId uniqueidentifier,
	@subject nvarchar(512),
	@fromName nvarchar(128),
	@fromAddr nvarchar(256),
	@sentTo nvarchar(max),
	@rsTime datetime,
	@size bigint,
	@newFlag int,
	@actionFlag int,
	@attach bit,
	@searchText nvarchar(max)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McMailboxMsg (mm_id, mb_id, md_id, fg_id, mm_subject, mm_fromName, mm_fromAddr, mm_sentTo, mm_rsTime, mm_size, mm_newFlag, mm_actionFlag, mm_attach, mm_searchText)
		VALUES (@mmId, @mbId, @mdId, @fgId, @subject, @fromName, @fromAddr, @sentTo, @rsTime, @size, @newFlag, @actionFlag, @attach, @searchText)
GO

IF OBJECT_ID('[dbo].[McMailboxMsgSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McMailboxMsgSelectById]
GO
CREATE PROCEDURE [dbo].[McMailboxMsgSelectById]
	@mmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT mm_id, mb_id, md_id, fg_id, mm_subject, mm_fromName, mm_fromAddr, mm_sentTo, mm_rsTime, mm_size, mm_newFlag, mm_actionFlag, mm_attach
		FROM dbo.McMailboxMsg WHERE mm_id = @mmId
GO

IF OBJECT_ID('[dbo].[McMailboxMsgDeleteEx]') IS NOT NULL DROP PROCEDURE [dbo].[McMailboxMsgDeleteEx]
GO
CREATE PROCEDURE [dbo].[McMailboxMsgDeleteEx]
	@mmId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McMailboxMsg WHERE mm_id = @mmId
GO

-- == Filebox ==
IF OBJECT_ID('[dbo].[McFileboxFileSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McFileboxFileSelectById]
GO
CREATE PROCEDURE [dbo].[McFileboxFileSelectById]
	@flId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT fl_id, fb_id, fg_id, fl_name, fl_creatorName, fl_createTime FROM dbo.McFileBoxFile WHERE fl_id = @flId
GO

IF OBJECT_ID('[dbo].[McFileboxFileDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McFileboxFileDelete]
GO
CREATE PROCEDURE [dbo].[McFileboxFileDelete]
	@flId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McFileBoxFile WHERE fl_id = @flId
GO

-- == Board ==
IF OBJECT_ID('[dbo].[McBoardFileSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McBoardFileSelectById]
GO
CREATE PROCEDURE [dbo].[McBoardFileSelectById]
	@bfId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT bf_id, fg_id, bf_name, bf_size FROM dbo.McBoardFile WHERE bf_id = @bfId
GO

IF OBJECT_ID('[dbo].[McBoardFileDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McBoardFileDelete]
GO
CREATE PROCEDURE [dbo].[McBoardFileDelete]
	@bfId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McBoardFile WHERE bf_id = @bfId
GO

-- == Approval ==
IF OBJECT_ID('[dbo].[ApvFileSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[ApvFileSelectById]
GO
CREATE PROCEDURE [dbo].[ApvFileSelectById]
	@apfId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT apf_id, fg_id, bf_name, apf_owner, apf_size FROM dbo.ApvFile WHERE apf_id = @apfId
GO

IF OBJECT_ID('[dbo].[ApvFileDelete]') IS NOT NULL DROP PROCEDURE [dbo].[ApvFileDelete]
GO
CREATE PROCEDURE [dbo].[ApvFileDelete]
	@apfId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.ApvFile WHERE apf_id = @apfId
GO

-- == EtcTools ==
IF OBJECT_ID('[dbo].[McDomainUserUpdatePassword]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserUpdatePassword]
GO
CREATE PROCEDURE [dbo].[McDomainUserUpdatePassword]
	@duId uniqueidentifier,
	@pwd nvarchar(256)
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomainUser SET du_pwd = @pwd WHERE du_id = @duId
GO

IF OBJECT_ID('[dbo].[McMailboxMsgSelectByMdId]') IS NOT NULL DROP PROCEDURE [dbo].[McMailboxMsgSelectByMdId]
GO
CREATE PROCEDURE [dbo].[McMailboxMsgSelectByMdId]
	@mdId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT mm_id, mb_id, md_id, fg_id, mm_subject, mm_fromName, mm_fromAddr, mm_sentTo, mm_rsTime, mm_size, mm_newFlag, mm_actionFlag, mm_attach, mm_searchText FROM dbo.McMailboxMsg WHERE md_id = @mdId ORDER BY mm_rsTime
GO

IF OBJECT_ID('[dbo].[McBoardThreadSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McBoardThreadSelectAll]
GO
CREATE PROCEDURE [dbo].[McBoardThreadSelectAll]
AS
	SET NOCOUNT ON
	SELECT bt_id, bt_title, bt_content, bt_searchText FROM dbo.McBoardThread ORDER BY bt_id
GO

IF OBJECT_ID('[dbo].[McBoardThreadUpdateSearchText]') IS NOT NULL DROP PROCEDURE [dbo].[McBoardThreadUpdateSearchText]
GO
CREATE PROCEDURE [dbo].[McBoardThreadUpdateSearchText]
	@btId int,
	@searchText nvarchar(max)
AS
	SET NOCOUNT ON
	UPDATE dbo.McBoardThread SET bt_searchText = @searchText WHERE bt_id = @btId
GO

IF OBJECT_ID('[dbo].[ApvFileSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[ApvFileSelectAll]
GO
CREATE PROCEDURE [dbo].[ApvFileSelectAll]
AS
	SET NOCOUNT ON
	SELECT apf_id, fg_id, bf_name, apf_owner, apf_size FROM dbo.ApvFile ORDER BY apf_owner, bf_name
GO

IF OBJECT_ID('[dbo].[McExtPop3SelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McExtPop3SelectAll]
GO
CREATE PROCEDURE [dbo].[McExtPop3SelectAll]
AS
	SET NOCOUNT ON
	SELECT e.ep_id, e.du_id, e.ep_server, e.ep_account, e.ep_password, u.du_userId, d.dm_name FROM dbo.McExtPop3 e
		INNER JOIN dbo.McDomainUser u ON e.du_id = u.du_id INNER JOIN dbo.McDomain d ON u.dm_id = d.dm_id
		ORDER BY d.dm_name, u.du_userId, e.ep_server, e.ep_account
GO

IF OBJECT_ID('[dbo].[McExtPop3UpdatePassword]') IS NOT NULL DROP PROCEDURE [dbo].[McExtPop3UpdatePassword]
GO
CREATE PROCEDURE [dbo].[McExtPop3UpdatePassword]
	@epId uniqueidentifier,
	@password nvarchar(256)
AS
	SET NOCOUNT ON
	UPDATE dbo.McExtPop3 SET ep_password = @password WHERE ep_id = @epId
GO

-- == Global ==
IF OBJECT_ID('[dbo].[McGlobalSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McGlobalSelectAll]
GO
CREATE PROCEDURE [dbo].[McGlobalSelectAll]
AS
	SET NOCOUNT ON
	SELECT * FROM dbo.McGlobal
GO

-- == ExternalPop3 ==
IF OBJECT_ID('[dbo].[McExtPop3SelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McExtPop3SelectById]
GO
CREATE PROCEDURE [dbo].[McExtPop3SelectById]
	@duId uniqueidentifier,
	@epId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ep_id, du_id, ep_server, ep_port, ep_account, ep_password, ep_leaveMail, md_id FROM dbo.McExtPop3 WHERE ep_id = @epId AND du_id = @duId
GO

IF OBJECT_ID('[dbo].[McExtPop3UidlSelectByEpId]') IS NOT NULL DROP PROCEDURE [dbo].[McExtPop3UidlSelectByEpId]
GO
CREATE PROCEDURE [dbo].[McExtPop3UidlSelectByEpId]
	@epId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ep_id, eu_uidl FROM dbo.McExtPop3Uidl WHERE ep_id = @epId
GO

IF OBJECT_ID('[dbo].[McExtPop3UidlInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McExtPop3UidlInsert]
GO
CREATE PROCEDURE [dbo].[McExtPop3UidlInsert]
	@epId uniqueidentifier,
	@uidl nvarchar(256)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McExtPop3Uidl (ep_id, eu_uidl) VALUES (@epId, @uidl)
GO

-- == Domain resources (W5) ==
IF OBJECT_ID('[dbo].[McRsMailboxSelectByOwner]') IS NOT NULL DROP PROCEDURE [dbo].[McRsMailboxSelectByOwner]
GO
CREATE PROCEDURE [dbo].[McRsMailboxSelectByOwner]
	@ownerId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT mb_id, mb_ownerId, mb_name, mb_desc, mb_type, mb_order, mb_usedSize FROM dbo.McRsMailbox WHERE mb_ownerId = @ownerId ORDER BY mb_order, mb_name
GO

IF OBJECT_ID('[dbo].[McRsMailboxSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McRsMailboxSelectById]
GO
CREATE PROCEDURE [dbo].[McRsMailboxSelectById]
	@mbId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT mb_id, mb_ownerId, mb_name, mb_desc, mb_type, mb_order, mb_usedSize FROM dbo.McRsMailbox WHERE mb_id = @mbId
GO

IF OBJECT_ID('[dbo].[McRsMailboxUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McRsMailboxUpdate]
GO
CREATE PROCEDURE [dbo].[McRsMailboxUpdate]
	@mbId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256),
	@mbOrder int
AS
	SET NOCOUNT ON
	UPDATE dbo.McRsMailbox SET mb_name = @name, mb_desc = @desc, mb_order = @mbOrder WHERE mb_id = @mbId
GO

IF OBJECT_ID('[dbo].[McRsMailboxDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McRsMailboxDelete]
GO
CREATE PROCEDURE [dbo].[McRsMailboxDelete]
	@mbId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McMailboxMsg WHERE mb_id = @mbId
	DELETE FROM dbo.McMailboxFolder WHERE mb_id = @mbId
	DELETE FROM dbo.McResourceDomainUser WHERE resourceId = @mbId
	DELETE FROM dbo.McResourceAccessGroup WHERE resourceId = @mbId
	DELETE FROM dbo.McRsMailbox WHERE mb_id = @mbId
GO

IF OBJECT_ID('[dbo].[McspGetAccessFlag]') IS NOT NULL DROP PROCEDURE [dbo].[McspGetAccessFlag]
GO
CREATE PROCEDURE [dbo].[McspGetAccessFlag]
	@duId uniqueidentifier,
	@resourceId uniqueidentifier,
	@accessFlag int OUTPUT
AS
	SET NOCOUNT ON
	DECLARE @flag int
	SET @accessFlag = 0
	SELECT @accessFlag = accessFlag FROM dbo.McResourceDomainUser WHERE du_id = @duId AND resourceId = @resourceId
	DECLARE @agId uniqueidentifier, @lastId uniqueidentifier
	SELECT TOP 1 @agId = r.ag_id, @flag = r.accessFlag FROM dbo.McResourceAccessGroup r INNER JOIN dbo.McAccessGroupUser u ON u.ag_id = r.ag_id
		WHERE u.du_id = @duId AND r.resourceId = @resourceId ORDER BY r.ag_id
	WHILE @agId IS NOT NULL
	BEGIN
		SET @accessFlag = @accessFlag | @flag
		SET @lastId = @agId
		SET @agId = NULL
		SELECT TOP 1 @agId = r.ag_id, @flag = r.accessFlag FROM dbo.McResourceAccessGroup r INNER JOIN dbo.McAccessGroupUser u ON u.ag_id = r.ag_id
			WHERE u.du_id = @duId AND r.resourceId = @resourceId AND r.ag_id > @lastId ORDER BY r.ag_id
	END
GO

IF OBJECT_ID('[dbo].[McRsAddressBookSelectByOwner]') IS NOT NULL DROP PROCEDURE [dbo].[McRsAddressBookSelectByOwner]
GO
CREATE PROCEDURE [dbo].[McRsAddressBookSelectByOwner]
	@ownerId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ab_id, ab_ownerId, ab_name, ab_desc, ab_type, ab_flag, ab_order FROM dbo.McRsAddressBook WHERE ab_ownerId = @ownerId ORDER BY ab_order, ab_name
GO

IF OBJECT_ID('[dbo].[McRsAddressBookSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McRsAddressBookSelectById]
GO
CREATE PROCEDURE [dbo].[McRsAddressBookSelectById]
	@abId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ab_id, ab_ownerId, ab_name, ab_desc, ab_type, ab_flag, ab_order FROM dbo.McRsAddressBook WHERE ab_id = @abId
GO

IF OBJECT_ID('[dbo].[McRsAddressBookUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McRsAddressBookUpdate]
GO
CREATE PROCEDURE [dbo].[McRsAddressBookUpdate]
	@abId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256),
	@abFlag int = NULL,
	@abOrder int = NULL
AS
	SET NOCOUNT ON
	UPDATE dbo.McRsAddressBook SET ab_name = @name, ab_desc = @desc, ab_flag = ISNULL(@abFlag, ab_flag), ab_order = ISNULL(@abOrder, ab_order) WHERE ab_id = @abId
GO

IF OBJECT_ID('[dbo].[McRsAddressBookDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McRsAddressBookDelete]
GO
CREATE PROCEDURE [dbo].[McRsAddressBookDelete]
	@abId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McResourceDomainUser WHERE resourceId = @abId
	DELETE FROM dbo.McResourceAccessGroup WHERE resourceId = @abId
	DELETE FROM dbo.McRsAddressBook WHERE ab_id = @abId
GO

IF OBJECT_ID('[dbo].[McRsCalendarSelectByOwner]') IS NOT NULL DROP PROCEDURE [dbo].[McRsCalendarSelectByOwner]
GO
CREATE PROCEDURE [dbo].[McRsCalendarSelectByOwner]
	@ownerId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT c_id, c_owner_id, c_name, c_desc, c_type, c_order FROM dbo.McRsCalendar WHERE c_owner_id = @ownerId ORDER BY c_order, c_name
GO

IF OBJECT_ID('[dbo].[McRsCalendarUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McRsCalendarUpdate]
GO
CREATE PROCEDURE [dbo].[McRsCalendarUpdate]
	@cId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256),
	@cOrder int = NULL
AS
	SET NOCOUNT ON
	UPDATE dbo.McRsCalendar SET c_name = @name, c_desc = @desc, c_order = ISNULL(@cOrder, c_order) WHERE c_id = @cId
GO

IF OBJECT_ID('[dbo].[McRsCalendarDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McRsCalendarDelete]
GO
CREATE PROCEDURE [dbo].[McRsCalendarDelete]
	@cId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McCalendar WHERE c_id = @cId
	DELETE FROM dbo.McCalendarRecur2 WHERE c_id = @cId
	DELETE FROM dbo.McResourceDomainUser WHERE resourceId = @cId
	DELETE FROM dbo.McResourceAccessGroup WHERE resourceId = @cId
	DELETE FROM dbo.McRsCalendar WHERE c_id = @cId
GO

IF OBJECT_ID('[dbo].[McRsFileboxSelectByOwner]') IS NOT NULL DROP PROCEDURE [dbo].[McRsFileboxSelectByOwner]
GO
CREATE PROCEDURE [dbo].[McRsFileboxSelectByOwner]
	@ownerId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT fb_id, fb_ownerId, fb_name, fb_desc, fb_type, fb_permitSize, fb_order, fb_permFlag, fb_usedSize FROM dbo.McRsFileBox WHERE fb_ownerId = @ownerId ORDER BY fb_order, fb_name
GO

IF OBJECT_ID('[dbo].[McRsFileboxDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McRsFileboxDelete]
GO
CREATE PROCEDURE [dbo].[McRsFileboxDelete]
	@fbId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McFileBoxFile WHERE fb_id = @fbId
	DELETE FROM dbo.McResourceDomainUser WHERE resourceId = @fbId
	DELETE FROM dbo.McResourceAccessGroup WHERE resourceId = @fbId
	DELETE FROM dbo.McRsFileBox WHERE fb_id = @fbId
GO

IF OBJECT_ID('[dbo].[McRsBoardSelectByOwner]') IS NOT NULL DROP PROCEDURE [dbo].[McRsBoardSelectByOwner]
GO
CREATE PROCEDURE [dbo].[McRsBoardSelectByOwner]
	@ownerId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT b_id, b_ownerId, b_foldername, b_name, b_desc, b_rsType, b_boardType, b_flag, b_order, b_usedSize FROM dbo.McRsBoard WHERE b_ownerId = @ownerId ORDER BY b_order, b_name
GO

IF OBJECT_ID('[dbo].[McRsBoardSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McRsBoardSelectById]
GO
CREATE PROCEDURE [dbo].[McRsBoardSelectById]
	@bId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT b_id, b_ownerId, b_foldername, b_name, b_desc, b_rsType, b_boardType, b_flag, b_order, b_usedSize FROM dbo.McRsBoard WHERE b_id = @bId
GO

IF OBJECT_ID('[dbo].[McRsBoardInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McRsBoardInsert]
GO
CREATE PROCEDURE [dbo].[McRsBoardInsert]
	@ownerId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256),
	@rsType int,
	@boardType int,
	@flag int,
	@order int
AS
	SET NOCOUNT ON
	DECLARE @bId uniqueidentifier
	SET @bId = NEWID()
	INSERT INTO dbo.McRsBoard (b_id, b_ownerId, b_name, b_desc, b_rsType, b_boardType, b_flag, b_order) VALUES (@bId, @ownerId, @name, @desc, @rsType, @boardType, @flag, @order)
	SELECT @bId
GO

IF OBJECT_ID('[dbo].[McRsBoardInsert2]') IS NOT NULL DROP PROCEDURE [dbo].[McRsBoardInsert2]
GO
CREATE PROCEDURE [dbo].[McRsBoardInsert2]
	@ownerId uniqueidentifier,
	@folderName nvarchar(64),
	@name nvarchar(64),
	@desc nvarchar(256),
	@rsType int,
	@boardType int,
	@flag int,
	@order int
AS
	SET NOCOUNT ON
	DECLARE @bId uniqueidentifier
	SET @bId = NEWID()
	INSERT INTO dbo.McRsBoard (b_id, b_ownerId, b_foldername, b_name, b_desc, b_rsType, b_boardType, b_flag, b_order) VALUES (@bId, @ownerId, @folderName, @name, @desc, @rsType, @boardType, @flag, @order)
	SELECT @bId
GO

IF OBJECT_ID('[dbo].[McRsBoardUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McRsBoardUpdate]
GO
CREATE PROCEDURE [dbo].[McRsBoardUpdate]
	@bId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256),
	@flag int,
	@order int
AS
	SET NOCOUNT ON
	UPDATE dbo.McRsBoard SET b_name = @name, b_desc = @desc, b_flag = @flag, b_order = @order WHERE b_id = @bId
GO

IF OBJECT_ID('[dbo].[McRsBoardUpdate2]') IS NOT NULL DROP PROCEDURE [dbo].[McRsBoardUpdate2]
GO
CREATE PROCEDURE [dbo].[McRsBoardUpdate2]
	@bId uniqueidentifier,
	@folderName nvarchar(64),
	@name nvarchar(64),
	@desc nvarchar(256),
	@flag int,
	@order int
AS
	SET NOCOUNT ON
	UPDATE dbo.McRsBoard SET b_foldername = @folderName, b_name = @name, b_desc = @desc, b_flag = @flag, b_order = @order WHERE b_id = @bId
GO

IF OBJECT_ID('[dbo].[McRsBoardDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McRsBoardDelete]
GO
CREATE PROCEDURE [dbo].[McRsBoardDelete]
	@bId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McBoardSubscribe WHERE b_id = @bId
	DELETE FROM dbo.McResourceDomainUser WHERE resourceId = @bId
	DELETE FROM dbo.McResourceAccessGroup WHERE resourceId = @bId
	DELETE FROM dbo.McRsBoard WHERE b_id = @bId
GO

IF OBJECT_ID('[dbo].[McBoardSubscribeSelectByBoard]') IS NOT NULL DROP PROCEDURE [dbo].[McBoardSubscribeSelectByBoard]
GO
CREATE PROCEDURE [dbo].[McBoardSubscribeSelectByBoard]
	@bId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT b_id, du_id FROM dbo.McBoardSubscribe WHERE b_id = @bId
GO

IF OBJECT_ID('[dbo].[McBoardSubscribeDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McBoardSubscribeDelete]
GO
CREATE PROCEDURE [dbo].[McBoardSubscribeDelete]
	@bId uniqueidentifier,
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McBoardSubscribe WHERE b_id = @bId AND du_id = @duId
GO

IF OBJECT_ID('[dbo].[McHolidaySelectByCulture]') IS NOT NULL DROP PROCEDURE [dbo].[McHolidaySelectByCulture]
GO
CREATE PROCEDURE [dbo].[McHolidaySelectByCulture]
	@dmId uniqueidentifier,
	@culture nvarchar(16)
AS
	SET NOCOUNT ON
	SELECT h_id, dm_id, h_type, h_year, h_month, h_day, h_name, h_lunar, h_dayoff, h_culture FROM dbo.McHoliday
		WHERE dm_id = @dmId AND h_culture = @culture AND (h_type = 1 OR h_year >= YEAR(GETDATE())) ORDER BY h_type, h_year, h_month, h_day
GO

IF OBJECT_ID('[dbo].[McHolidayInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McHolidayInsert]
GO
CREATE PROCEDURE [dbo].[McHolidayInsert]
	@dmId uniqueidentifier,
	@hType int,
	@year int,
	@month int,
	@day int,
	@name nvarchar(128),
	@lunar int,
	@dayoff int,
	@culture nvarchar(16)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McHoliday (h_id, dm_id, h_type, h_year, h_month, h_day, h_name, h_lunar, h_dayoff, h_culture)
		VALUES (NEWID(), @dmId, @hType, @year, @month, @day, @name, @lunar, @dayoff, @culture)
GO

IF OBJECT_ID('[dbo].[McHolidayDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McHolidayDelete]
GO
CREATE PROCEDURE [dbo].[McHolidayDelete]
	@hId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McHoliday WHERE h_id = @hId
GO

IF OBJECT_ID('[dbo].[McMailingListSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McMailingListSelectAll]
GO
CREATE PROCEDURE [dbo].[McMailingListSelectAll]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ml_id, dm_id, ml_mailId, ml_name, ml_list, ml_flag FROM dbo.McMailingList WHERE dm_id = @dmId ORDER BY ml_mailId
GO

IF OBJECT_ID('[dbo].[McMailingListSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McMailingListSelectById]
GO
CREATE PROCEDURE [dbo].[McMailingListSelectById]
	@mlId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ml_id, dm_id, ml_mailId, ml_name, ml_list, ml_flag FROM dbo.McMailingList WHERE ml_id = @mlId
GO

IF OBJECT_ID('[dbo].[McMailingListInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McMailingListInsert]
GO
CREATE PROCEDURE [dbo].[McMailingListInsert]
	@dmId uniqueidentifier,
	@mailId nvarchar(64),
	@name nvarchar(128),
	@list nvarchar(max),
	@flag int
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McMailingList (ml_id, dm_id, ml_mailId, ml_name, ml_list, ml_flag) VALUES (NEWID(), @dmId, @mailId, @name, @list, @flag)
GO

IF OBJECT_ID('[dbo].[McMailingListUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McMailingListUpdate]
GO
CREATE PROCEDURE [dbo].[McMailingListUpdate]
	@mlId uniqueidentifier,
	@name nvarchar(128),
	@list nvarchar(max),
	@flag int
AS
	SET NOCOUNT ON
	UPDATE dbo.McMailingList SET ml_name = @name, ml_list = @list, ml_flag = @flag WHERE ml_id = @mlId
GO

IF OBJECT_ID('[dbo].[McMailingListDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McMailingListDelete]
GO
CREATE PROCEDURE [dbo].[McMailingListDelete]
	@mlId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McMailingList WHERE ml_id = @mlId
GO

IF OBJECT_ID('[dbo].[McDomainSpamSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainSpamSelectById]
GO
CREATE PROCEDURE [dbo].[McDomainSpamSelectById]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT d.dm_id, ISNULL(s.dms_flag, 0) AS dms_flag, ISNULL(s.dms_maxRcpt, 0) AS dms_maxRcpt, ISNULL(s.dms_Rbls, '') AS dms_Rbls,
		ISNULL(s.dms_maxMailSize, 0) AS dms_maxMailSize, ISNULL(s.dms_fromFilter, '') AS dms_fromFilter, ISNULL(s.dms_subjectFilter, '') AS dms_subjectFilter,
		ISNULL(s.dms_bodyFilter, '') AS dms_bodyFilter, ISNULL(s.dms_attachFilter, '') AS dms_attachFilter, ISNULL(s.dms_blockDomains, '') AS dms_blockDomains
		FROM dbo.McDomain d LEFT JOIN dbo.McDomainSpam s ON s.dm_id = d.dm_id WHERE d.dm_id = @dmId
GO

IF OBJECT_ID('[dbo].[McDomainSpamUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainSpamUpdate]
GO
CREATE PROCEDURE [dbo].[McDomainSpamUpdate]
	@dmId uniqueidentifier,
	@flag int,
	@maxRcpt int,
	@rbls nvarchar(max),
	@maxMailSize int,
	@fromFilter nvarchar(max),
	@subjectFilter nvarchar(max),
	@bodyFilter nvarchar(max),
	@attachFilter nvarchar(max),
	@blockDomains nvarchar(max)
AS
	SET NOCOUNT ON
	IF NOT EXISTS (SELECT * FROM dbo.McDomainSpam WHERE dm_id = @dmId)
		INSERT INTO dbo.McDomainSpam (dm_id) VALUES (@dmId)
	UPDATE dbo.McDomainSpam SET dms_flag = @flag, dms_maxRcpt = @maxRcpt, dms_Rbls = @rbls, dms_maxMailSize = @maxMailSize, dms_fromFilter = @fromFilter,
		dms_subjectFilter = @subjectFilter, dms_bodyFilter = @bodyFilter, dms_attachFilter = @attachFilter, dms_blockDomains = @blockDomains WHERE dm_id = @dmId
GO

IF OBJECT_ID('[dbo].[McDomainSpamExceptSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainSpamExceptSelectById]
GO
CREATE PROCEDURE [dbo].[McDomainSpamExceptSelectById]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT dm_id, ex_ip, ex_tag FROM dbo.McDomainSpamExcept WHERE dm_id = @dmId ORDER BY ex_ip
GO

IF OBJECT_ID('[dbo].[McDomainSpamExceptInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainSpamExceptInsert]
GO
CREATE PROCEDURE [dbo].[McDomainSpamExceptInsert]
	@dmId uniqueidentifier,
	@ip nvarchar(64),
	@tag nvarchar(128)
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.McDomainSpamExcept WHERE dm_id = @dmId AND ex_ip = @ip)
		UPDATE dbo.McDomainSpamExcept SET ex_tag = @tag WHERE dm_id = @dmId AND ex_ip = @ip
	ELSE
		INSERT INTO dbo.McDomainSpamExcept (dm_id, ex_ip, ex_tag) VALUES (@dmId, @ip, @tag)
GO

IF OBJECT_ID('[dbo].[McDomainSpamExceptDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainSpamExceptDelete]
GO
CREATE PROCEDURE [dbo].[McDomainSpamExceptDelete]
	@dmId uniqueidentifier,
	@ip nvarchar(64)
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McDomainSpamExcept WHERE dm_id = @dmId AND ex_ip = @ip
GO

IF OBJECT_ID('[dbo].[McDomainSpamExcept2SelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainSpamExcept2SelectById]
GO
CREATE PROCEDURE [dbo].[McDomainSpamExcept2SelectById]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT dm_id, ex_domain FROM dbo.McDomainSpamExcept2 WHERE dm_id = @dmId ORDER BY ex_domain
GO

IF OBJECT_ID('[dbo].[McDomainSpamExcept2Insert]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainSpamExcept2Insert]
GO
CREATE PROCEDURE [dbo].[McDomainSpamExcept2Insert]
	@dmId uniqueidentifier,
	@domain nvarchar(128)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McDomainSpamExcept2 (dm_id, ex_domain) VALUES (@dmId, @domain)
GO

IF OBJECT_ID('[dbo].[McDomainSpamExcept2Delete]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainSpamExcept2Delete]
GO
CREATE PROCEDURE [dbo].[McDomainSpamExcept2Delete]
	@dmId uniqueidentifier,
	@domain nvarchar(128)
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McDomainSpamExcept2 WHERE dm_id = @dmId AND ex_domain = @domain
GO

IF OBJECT_ID('[dbo].[McDomainSpamNotifySelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainSpamNotifySelectById]
GO
CREATE PROCEDURE [dbo].[McDomainSpamNotifySelectById]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT dm_id, dmn_apply, dmn_week, dmn_timelist, dmn_fromaddr, dmn_fromname, dmn_subject, dmn_bodyhtml, dmn_linkvalidhour FROM dbo.McDomainSpamNotify WHERE dm_id = @dmId
GO

IF OBJECT_ID('[dbo].[McDomainSpamNotifyUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainSpamNotifyUpdate]
GO
CREATE PROCEDURE [dbo].[McDomainSpamNotifyUpdate]
	@dmId uniqueidentifier,
	@apply int,
	@week int,
	@timeList nvarchar(256),
	@fromAddr nvarchar(256),
	@fromName nvarchar(128),
	@subject nvarchar(256),
	@bodyHtml nvarchar(max),
	@linkValidHour int
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.McDomainSpamNotify WHERE dm_id = @dmId)
		UPDATE dbo.McDomainSpamNotify SET dmn_apply = @apply, dmn_week = @week, dmn_timelist = @timeList, dmn_fromaddr = @fromAddr, dmn_fromname = @fromName,
			dmn_subject = @subject, dmn_bodyhtml = @bodyHtml, dmn_linkvalidhour = @linkValidHour WHERE dm_id = @dmId
	ELSE
		INSERT INTO dbo.McDomainSpamNotify (dm_id, dmn_apply, dmn_week, dmn_timelist, dmn_fromaddr, dmn_fromname, dmn_subject, dmn_bodyhtml, dmn_linkvalidhour)
			VALUES (@dmId, @apply, @week, @timeList, @fromAddr, @fromName, @subject, @bodyHtml, @linkValidHour)
GO

IF OBJECT_ID('[dbo].[McDomainSelectByDomain]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainSelectByDomain]
GO
CREATE PROCEDURE [dbo].[McDomainSelectByDomain]
	@dmName nvarchar(128)
AS
	SET NOCOUNT ON
	SELECT dm_id, dm_name, dm_desc, dm_default, dm_maxuser, dm_maxmbox, dm_maxfbox FROM dbo.McDomain WHERE LOWER(dm_name) = LOWER(@dmName)
GO

-- == Approval templates ==
IF OBJECT_ID('[dbo].[ApvTemplateSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[ApvTemplateSelectAll]
GO
CREATE PROCEDURE [dbo].[ApvTemplateSelectAll]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT apt_id, dm_id, apt_code, apt_name, apt_remark, apt_keepdays, apt_category, apt_apvline_flag, apt_flag FROM dbo.ApvTemplate WHERE dm_id = @dmId ORDER BY apt_code
GO

IF OBJECT_ID('[dbo].[ApvTemplateSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[ApvTemplateSelectById]
GO
CREATE PROCEDURE [dbo].[ApvTemplateSelectById]
	@aptId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT apt_id, dm_id, apt_code, apt_name, apt_content, apt_remark, apt_keepdays, apt_referee, apt_category, apt_apvline, apt_apvline_flag, apt_flag FROM dbo.ApvTemplate WHERE apt_id = @aptId
GO

IF OBJECT_ID('[dbo].[ApvTemplateInsert]') IS NOT NULL DROP PROCEDURE [dbo].[ApvTemplateInsert]
GO
CREATE PROCEDURE [dbo].[ApvTemplateInsert]
	@dmId uniqueidentifier,
	@name nvarchar(256),
	@content nvarchar(max),
	@remark nvarchar(512),
	@code nvarchar(64),
	@keepDays int,
	@referee nvarchar(max),
	@category nvarchar(128),
	@apvLine nvarchar(max),
	@apvLineFlag int,
	@flag int
AS
	SET NOCOUNT ON
	INSERT INTO dbo.ApvTemplate (apt_id, dm_id, apt_code, apt_name, apt_content, apt_remark, apt_keepdays, apt_referee, apt_category, apt_apvline, apt_apvline_flag, apt_flag)
		VALUES (NEWID(), @dmId, @code, @name, @content, @remark, @keepDays, @referee, @category, @apvLine, @apvLineFlag, @flag)
GO

IF OBJECT_ID('[dbo].[ApvTemplateUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[ApvTemplateUpdate]
GO
CREATE PROCEDURE [dbo].[ApvTemplateUpdate]
	@aptId uniqueidentifier,
	@name nvarchar(256),
	@content nvarchar(max),
	@remark nvarchar(512),
	@code nvarchar(64),
	@keepDays int,
	@referee nvarchar(max),
	@category nvarchar(128),
	@apvLine nvarchar(max),
	@apvLineFlag int,
	@flag int
AS
	SET NOCOUNT ON
	UPDATE dbo.ApvTemplate SET apt_code = @code, apt_name = @name, apt_content = @content, apt_remark = @remark, apt_keepdays = @keepDays, apt_referee = @referee,
		apt_category = @category, apt_apvline = @apvLine, apt_apvline_flag = @apvLineFlag, apt_flag = @flag WHERE apt_id = @aptId
GO

IF OBJECT_ID('[dbo].[ApvTemplateDelete]') IS NOT NULL DROP PROCEDURE [dbo].[ApvTemplateDelete]
GO
CREATE PROCEDURE [dbo].[ApvTemplateDelete]
	@aptId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.ApvTemplate WHERE apt_id = @aptId
GO

IF OBJECT_ID('[dbo].[ApvTemplateExistSameCode]') IS NOT NULL DROP PROCEDURE [dbo].[ApvTemplateExistSameCode]
GO
CREATE PROCEDURE [dbo].[ApvTemplateExistSameCode]
	@dmId uniqueidentifier,
	@aptId uniqueidentifier,
	@code nvarchar(64)
AS
	SET NOCOUNT ON
	SELECT COUNT(*) FROM dbo.ApvTemplate WHERE dm_id = @dmId AND apt_id <> @aptId AND apt_code = @code
GO

-- == Send permission ==
IF OBJECT_ID('[dbo].[McGlobalConfig2GetValue]') IS NOT NULL DROP PROCEDURE [dbo].[McGlobalConfig2GetValue]
GO
CREATE PROCEDURE [dbo].[McGlobalConfig2GetValue]
	@AttrName nvarchar(40),
	@AttrValue nvarchar(max) OUTPUT
AS
	SET NOCOUNT ON
	SELECT @AttrValue = gc_attrvalue FROM dbo.McGlobalConfig2 WHERE gc_attrname = @AttrName
GO

IF OBJECT_ID('[dbo].[McGlobalConfig2Update]') IS NOT NULL DROP PROCEDURE [dbo].[McGlobalConfig2Update]
GO
CREATE PROCEDURE [dbo].[McGlobalConfig2Update]
	@AttrName nvarchar(40),
	@AttrValue nvarchar(max)
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.McGlobalConfig2 WHERE gc_attrname = @AttrName)
		UPDATE dbo.McGlobalConfig2 SET gc_attrvalue = @AttrValue WHERE gc_attrname = @AttrName
	ELSE
		INSERT INTO dbo.McGlobalConfig2 (gc_attrname, gc_attrvalue) VALUES (@AttrName, @AttrValue)
GO

IF OBJECT_ID('[dbo].[McSmtpsSetReqFlag]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpsSetReqFlag]
GO
CREATE PROCEDURE [dbo].[McSmtpsSetReqFlag]
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.McGlobalConfig WHERE gc_attrname = 'SmtpsReqFlag')
		UPDATE dbo.McGlobalConfig SET gc_attrvalue = 'true' WHERE gc_attrname = 'SmtpsReqFlag'
	ELSE
		INSERT INTO dbo.McGlobalConfig (gc_attrname, gc_attrvalue) VALUES ('SmtpsReqFlag', 'true')
GO

IF OBJECT_ID('[dbo].[McDomainUserSelectAll2]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserSelectAll2]
GO
CREATE PROCEDURE [dbo].[McDomainUserSelectAll2]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT du_id, dm_id, du_userId, du_name, du_status FROM dbo.McDomainUser WHERE dm_id = @dmId ORDER BY du_userId
GO

-- == Logs ==
IF OBJECT_ID('[dbo].[McSmtprLogSelectPage]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtprLogSelectPage]
GO
CREATE PROCEDURE [dbo].[McSmtprLogSelectPage]
	@page int,
	@pageSize int,
	@filter nvarchar(max)
AS
	SET NOCOUNT ON
	EXEC ('SELECT COUNT(*) FROM dbo.McSmtprLog WHERE ' + @filter)
	EXEC ('SELECT TOP ' + CAST(@pageSize AS nvarchar(10)) + ' * FROM dbo.McSmtprLog WHERE (' + @filter + ') AND sl_id NOT IN (SELECT TOP '
		+ CAST(@page * @pageSize AS nvarchar(10)) + ' sl_id FROM dbo.McSmtprLog WHERE ' + @filter + ' ORDER BY sl_btime DESC, sl_id DESC) ORDER BY sl_btime DESC, sl_id DESC')
GO

IF OBJECT_ID('[dbo].[McSmtpsLogSelectPage]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpsLogSelectPage]
GO
CREATE PROCEDURE [dbo].[McSmtpsLogSelectPage]
	@page int,
	@pageSize int,
	@filter nvarchar(max)
AS
	SET NOCOUNT ON
	EXEC ('SELECT COUNT(*) FROM dbo.McSmtpsLog WHERE ' + @filter)
	EXEC ('SELECT TOP ' + CAST(@pageSize AS nvarchar(10)) + ' * FROM dbo.McSmtpsLog WHERE (' + @filter + ') AND sl_id NOT IN (SELECT TOP '
		+ CAST(@page * @pageSize AS nvarchar(10)) + ' sl_id FROM dbo.McSmtpsLog WHERE ' + @filter + ' ORDER BY sl_time DESC, sl_id DESC) ORDER BY sl_time DESC, sl_id DESC')
GO

IF OBJECT_ID('[dbo].[McPop3LogSelectPage]') IS NOT NULL DROP PROCEDURE [dbo].[McPop3LogSelectPage]
GO
CREATE PROCEDURE [dbo].[McPop3LogSelectPage]
	@page int,
	@pageSize int,
	@filter nvarchar(max)
AS
	SET NOCOUNT ON
	EXEC ('SELECT COUNT(*) FROM dbo.McPop3Log WHERE ' + @filter)
	EXEC ('SELECT TOP ' + CAST(@pageSize AS nvarchar(10)) + ' * FROM dbo.McPop3Log WHERE (' + @filter + ') AND sl_id NOT IN (SELECT TOP '
		+ CAST(@page * @pageSize AS nvarchar(10)) + ' sl_id FROM dbo.McPop3Log WHERE ' + @filter + ' ORDER BY sl_btime DESC, sl_id DESC) ORDER BY sl_btime DESC, sl_id DESC')
GO

IF OBJECT_ID('[dbo].[McImapLogSelectPage]') IS NOT NULL DROP PROCEDURE [dbo].[McImapLogSelectPage]
GO
CREATE PROCEDURE [dbo].[McImapLogSelectPage]
	@page int,
	@pageSize int,
	@filter nvarchar(max)
AS
	SET NOCOUNT ON
	EXEC ('SELECT COUNT(*) FROM dbo.McImapLog WHERE ' + @filter)
	EXEC ('SELECT TOP ' + CAST(@pageSize AS nvarchar(10)) + ' * FROM dbo.McImapLog WHERE (' + @filter + ') AND sl_id NOT IN (SELECT TOP '
		+ CAST(@page * @pageSize AS nvarchar(10)) + ' sl_id FROM dbo.McImapLog WHERE ' + @filter + ' ORDER BY sl_btime DESC, sl_id DESC) ORDER BY sl_btime DESC, sl_id DESC')
GO

IF OBJECT_ID('[dbo].[McWebAccessLogSelectPage]') IS NOT NULL DROP PROCEDURE [dbo].[McWebAccessLogSelectPage]
GO
CREATE PROCEDURE [dbo].[McWebAccessLogSelectPage]
	@page int,
	@pageSize int,
	@filter nvarchar(max)
AS
	SET NOCOUNT ON
	EXEC ('SELECT COUNT(*) FROM dbo.McWebAccessLog WHERE ' + @filter)
	EXEC ('SELECT TOP ' + CAST(@pageSize AS nvarchar(10)) + ' * FROM dbo.McWebAccessLog WHERE (' + @filter + ') AND wl_id NOT IN (SELECT TOP '
		+ CAST(@page * @pageSize AS nvarchar(10)) + ' wl_id FROM dbo.McWebAccessLog WHERE ' + @filter + ' ORDER BY wl_time DESC, wl_id DESC) ORDER BY wl_time DESC, wl_id DESC')
GO

IF OBJECT_ID('[dbo].[McFileboxLogSelectPage]') IS NOT NULL DROP PROCEDURE [dbo].[McFileboxLogSelectPage]
GO
CREATE PROCEDURE [dbo].[McFileboxLogSelectPage]
	@page int,
	@pageSize int,
	@filter nvarchar(max)
AS
	SET NOCOUNT ON
	EXEC ('SELECT COUNT(*) FROM dbo.McFileboxLog WHERE ' + @filter)
	EXEC ('SELECT TOP ' + CAST(@pageSize AS nvarchar(10)) + ' * FROM dbo.McFileboxLog WHERE (' + @filter + ') AND fl_id NOT IN (SELECT TOP '
		+ CAST(@page * @pageSize AS nvarchar(10)) + ' fl_id FROM dbo.McFileboxLog WHERE ' + @filter + ' ORDER BY fl_time DESC, fl_id DESC) ORDER BY fl_time DESC, fl_id DESC')
GO

IF OBJECT_ID('[dbo].[McAdminAccessLogSelectPage]') IS NOT NULL DROP PROCEDURE [dbo].[McAdminAccessLogSelectPage]
GO
CREATE PROCEDURE [dbo].[McAdminAccessLogSelectPage]
	@page int,
	@pageSize int,
	@filter nvarchar(max)
AS
	SET NOCOUNT ON
	EXEC ('SELECT COUNT(*) FROM dbo.McAdminAccessLog WHERE ' + @filter)
	EXEC ('SELECT TOP ' + CAST(@pageSize AS nvarchar(10)) + ' * FROM dbo.McAdminAccessLog WHERE (' + @filter + ') AND al_id NOT IN (SELECT TOP '
		+ CAST(@page * @pageSize AS nvarchar(10)) + ' al_id FROM dbo.McAdminAccessLog WHERE ' + @filter + ' ORDER BY al_time DESC, al_id DESC) ORDER BY al_time DESC, al_id DESC')
GO

-- == Locked users ==
IF OBJECT_ID('[dbo].[McServerUserLockSelectSmtp]') IS NOT NULL DROP PROCEDURE [dbo].[McServerUserLockSelectSmtp]
GO
CREATE PROCEDURE [dbo].[McServerUserLockSelectSmtp]
AS
	SET NOCOUNT ON
	SELECT l.svr_id, s.sr_name AS svr_name, l.uc_email, l.uc_ip, l.uc_failcount, l.uc_locktime FROM dbo.McServerUserLock l
		LEFT JOIN dbo.McSmtpR s ON s.sr_id = l.svr_id WHERE l.uc_type = 1 ORDER BY l.uc_locktime DESC
GO

IF OBJECT_ID('[dbo].[McServerUserLockSelectPop3]') IS NOT NULL DROP PROCEDURE [dbo].[McServerUserLockSelectPop3]
GO
CREATE PROCEDURE [dbo].[McServerUserLockSelectPop3]
AS
	SET NOCOUNT ON
	SELECT l.svr_id, s.p3_name AS svr_name, l.uc_email, l.uc_ip, l.uc_failcount, l.uc_locktime FROM dbo.McServerUserLock l
		LEFT JOIN dbo.McPop3 s ON s.p3_id = l.svr_id WHERE l.uc_type = 2 ORDER BY l.uc_locktime DESC
GO

IF OBJECT_ID('[dbo].[McServerUserLockSelectImap]') IS NOT NULL DROP PROCEDURE [dbo].[McServerUserLockSelectImap]
GO
CREATE PROCEDURE [dbo].[McServerUserLockSelectImap]
AS
	SET NOCOUNT ON
	SELECT l.svr_id, s.im_name AS svr_name, l.uc_email, l.uc_ip, l.uc_failcount, l.uc_locktime FROM dbo.McServerUserLock l
		LEFT JOIN dbo.McImap s ON s.im_id = l.svr_id WHERE l.uc_type = 3 ORDER BY l.uc_locktime DESC
GO

IF OBJECT_ID('[dbo].[McServerCmdQueueInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McServerCmdQueueInsert]
GO
CREATE PROCEDURE [dbo].[McServerCmdQueueInsert]
	@svrId uniqueidentifier,
	@cmd nvarchar(64),
	@param nvarchar(1024)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McServerCmdQueue (svr_id, cq_command, cq_param, cq_time) VALUES (@svrId, @cmd, @param, GETDATE())
GO

IF OBJECT_ID('[dbo].[McWebAccessLockSelectLocked]') IS NOT NULL DROP PROCEDURE [dbo].[McWebAccessLockSelectLocked]
GO
CREATE PROCEDURE [dbo].[McWebAccessLockSelectLocked]
AS
	SET NOCOUNT ON
	SELECT wlk_id, wlk_email, wlk_ip, wlk_failcount, wlk_time FROM dbo.McWebAccessLock WHERE wlk_locked = 1 ORDER BY wlk_time DESC
GO

IF OBJECT_ID('[dbo].[McWebAccessLockDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McWebAccessLockDelete]
GO
CREATE PROCEDURE [dbo].[McWebAccessLockDelete]
	@wlkId int
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McWebAccessLock WHERE wlk_id = @wlkId
GO

IF OBJECT_ID('[dbo].[McWebLoginUserSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McWebLoginUserSelectAll]
GO
CREATE PROCEDURE [dbo].[McWebLoginUserSelectAll]
AS
	SET NOCOUNT ON
	SELECT au_email, au_appname, au_ip, au_logintime FROM dbo.McWebLoginUser ORDER BY au_email, au_appname
GO

IF OBJECT_ID('[dbo].[McWebLoginUserDeleteByEmail]') IS NOT NULL DROP PROCEDURE [dbo].[McWebLoginUserDeleteByEmail]
GO
CREATE PROCEDURE [dbo].[McWebLoginUserDeleteByEmail]
	@auEmail nvarchar(128),
	@auAppname nvarchar(64)
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McWebLoginUser WHERE au_email = @auEmail AND au_appname = @auAppname
GO

IF OBJECT_ID('[dbo].[McLoginInfoSelect]') IS NOT NULL DROP PROCEDURE [dbo].[McLoginInfoSelect]
GO
CREATE PROCEDURE [dbo].[McLoginInfoSelect]
AS
	SET NOCOUNT ON
	SELECT u.du_id, u.dm_id, u.du_userId + '@' + d.dm_name AS du_email, u.du_name, u.du_permitProtocol,
		i.li_smtp_ip, i.li_smtp_lat, i.li_pop3_ip, i.li_pop3_lat, i.li_imap_ip, i.li_imap_lat, i.li_web_ip, i.li_web_lat
		FROM dbo.McDomainUser u INNER JOIN dbo.McDomain d ON d.dm_id = u.dm_id LEFT JOIN dbo.McLoginInfo i ON i.du_id = u.du_id
		ORDER BY d.dm_name, u.du_userId
GO

IF OBJECT_ID('[dbo].[McIp4DomesticSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McIp4DomesticSelectAll]
GO
CREATE PROCEDURE [dbo].[McIp4DomesticSelectAll]
AS
	SET NOCOUNT ON
	SELECT mi_sno, mi_eno FROM dbo.McIp4Domestic
GO

IF OBJECT_ID('[dbo].[McIp4DomesticUserDefinedSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McIp4DomesticUserDefinedSelectAll]
GO
CREATE PROCEDURE [dbo].[McIp4DomesticUserDefinedSelectAll]
AS
	SET NOCOUNT ON
	SELECT mi_sno, mi_eno FROM dbo.McIp4DomesticUserDefined
GO

-- == W2: domains, users, administrators ==
IF OBJECT_ID('[dbo].[McDomainSelectAll2]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainSelectAll2]
GO
CREATE PROCEDURE [dbo].[McDomainSelectAll2]
AS
	SET NOCOUNT ON
	SELECT d.dm_id, d.dm_name, d.dm_desc, d.dm_default, d.dm_maxuser, d.dm_maxmbox, d.dm_maxfbox,
		(SELECT COUNT(*) FROM dbo.McDomainUser u WHERE u.dm_id = d.dm_id) AS dm_sumuser
		FROM dbo.McDomain d ORDER BY d.dm_name
GO

IF OBJECT_ID('[dbo].[McDomainDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainDelete]
GO
CREATE PROCEDURE [dbo].[McDomainDelete]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McMailboxMsg WHERE mb_id IN (SELECT mb_id FROM dbo.McRsMailbox WHERE mb_ownerId IN (SELECT du_id FROM dbo.McDomainUser WHERE dm_id = @dmId))
	DELETE FROM dbo.McMailboxFolder WHERE mb_id IN (SELECT mb_id FROM dbo.McRsMailbox WHERE mb_ownerId IN (SELECT du_id FROM dbo.McDomainUser WHERE dm_id = @dmId))
	DELETE FROM dbo.McRsMailbox WHERE mb_ownerId IN (SELECT du_id FROM dbo.McDomainUser WHERE dm_id = @dmId)
	DELETE FROM dbo.McRsAddressBook WHERE ab_ownerId IN (SELECT du_id FROM dbo.McDomainUser WHERE dm_id = @dmId)
	DELETE FROM dbo.McRsFileBox WHERE fb_ownerId IN (SELECT du_id FROM dbo.McDomainUser WHERE dm_id = @dmId)
	DELETE FROM dbo.McRsCalendar WHERE c_owner_id IN (SELECT du_id FROM dbo.McDomainUser WHERE dm_id = @dmId)
	DELETE FROM dbo.McResourceDomainUser WHERE du_id IN (SELECT du_id FROM dbo.McDomainUser WHERE dm_id = @dmId)
	DELETE FROM dbo.McDomainUserInfo WHERE du_id IN (SELECT du_id FROM dbo.McDomainUser WHERE dm_id = @dmId)
	DELETE FROM dbo.McRetiree WHERE du_id IN (SELECT du_id FROM dbo.McDomainUser WHERE dm_id = @dmId)
	DELETE FROM dbo.McAccessGroupUser WHERE ag_id IN (SELECT ag_id FROM dbo.McAccessGroup WHERE dm_id = @dmId)
	DELETE FROM dbo.McAccessGroup WHERE dm_id = @dmId
	DELETE FROM dbo.McReferee WHERE dm_id = @dmId
	DELETE FROM dbo.McDomainUser WHERE dm_id = @dmId
	DELETE FROM dbo.McDomain WHERE dm_id = @dmId
GO

IF OBJECT_ID('[dbo].[McDomainUpdateAllFlag]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUpdateAllFlag]
GO
CREATE PROCEDURE [dbo].[McDomainUpdateAllFlag]
	@flag int
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomain SET dm_flag = dm_flag | @flag
GO

IF OBJECT_ID('[dbo].[McDomainGetPermitInfo]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainGetPermitInfo]
GO
CREATE PROCEDURE [dbo].[McDomainGetPermitInfo]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT d.dm_maxuser, d.dm_maxmbox, d.dm_maxfbox,
		(SELECT COUNT(*) FROM dbo.McDomainUser u WHERE u.dm_id = d.dm_id) AS dm_sumuser,
		(SELECT ISNULL(SUM(u.du_permitMboxSize), CAST(0 AS bigint)) FROM dbo.McDomainUser u WHERE u.dm_id = d.dm_id) AS dm_summbox,
		(SELECT ISNULL(SUM(u.du_permitFboxSize), CAST(0 AS bigint)) FROM dbo.McDomainUser u WHERE u.dm_id = d.dm_id) AS dm_sumfbox
		FROM dbo.McDomain d WHERE d.dm_id = @dmId
GO

IF OBJECT_ID('[dbo].[McDomainUserSelectAllEx]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserSelectAllEx]
GO
CREATE PROCEDURE [dbo].[McDomainUserSelectAllEx]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT * FROM dbo.McDomainUser WHERE dm_id = @dmId AND du_userId NOT LIKE N'***DEL***%' ORDER BY du_userId
GO

IF OBJECT_ID('[dbo].[McDomainUserSelectById2]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserSelectById2]
GO
CREATE PROCEDURE [dbo].[McDomainUserSelectById2]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT u.du_id, u.dm_id, u.du_userId, u.du_name, d.dm_name FROM dbo.McDomainUser u INNER JOIN dbo.McDomain d ON d.dm_id = u.dm_id
		WHERE u.du_id = @duId
GO

IF OBJECT_ID('[dbo].[McDomainUserTobeDeleted]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserTobeDeleted]
GO
CREATE PROCEDURE [dbo].[McDomainUserTobeDeleted]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomainUser SET du_userId = N'***DEL***' + du_userId WHERE du_id = @duId
	DELETE FROM dbo.McOrganization WHERE orz_member_id = @duId AND orz_type = 2
GO

IF OBJECT_ID('[dbo].[McDomainUserSelectAllTobeDeleted]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserSelectAllTobeDeleted]
GO
CREATE PROCEDURE [dbo].[McDomainUserSelectAllTobeDeleted]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT du_id, du_userId, du_name FROM dbo.McDomainUser WHERE dm_id = @dmId AND du_userId LIKE N'***DEL***%' ORDER BY du_userId
GO

IF OBJECT_ID('[dbo].[McDomainUserRecoverFromTobeDeleted]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserRecoverFromTobeDeleted]
GO
CREATE PROCEDURE [dbo].[McDomainUserRecoverFromTobeDeleted]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomainUser SET du_userId = REPLACE(du_userId, N'***DEL***', N'') WHERE du_id = @duId
GO

IF OBJECT_ID('[dbo].[McDomainUserDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserDelete]
GO
CREATE PROCEDURE [dbo].[McDomainUserDelete]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McMailboxMsg WHERE mb_id IN (SELECT mb_id FROM dbo.McRsMailbox WHERE mb_ownerId = @duId)
	DELETE FROM dbo.McMailboxFolder WHERE mb_id IN (SELECT mb_id FROM dbo.McRsMailbox WHERE mb_ownerId = @duId)
	DELETE FROM dbo.McRsMailbox WHERE mb_ownerId = @duId
	DELETE FROM dbo.McRsAddressBook WHERE ab_ownerId = @duId
	DELETE FROM dbo.McRsFileBox WHERE fb_ownerId = @duId
	DELETE FROM dbo.McRsCalendar WHERE c_owner_id = @duId
	DELETE FROM dbo.McResourceDomainUser WHERE du_id = @duId
	DELETE FROM dbo.McAccessGroupUser WHERE du_id = @duId
	DELETE FROM dbo.McDomainUserInfo WHERE du_id = @duId
	DELETE FROM dbo.McRetiree WHERE du_id = @duId
	DELETE FROM dbo.McDomainUser WHERE du_id = @duId
GO

IF OBJECT_ID('[dbo].[McDomainUserGetMailboxUsage]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserGetMailboxUsage]
GO
CREATE PROCEDURE [dbo].[McDomainUserGetMailboxUsage]
	@duId uniqueidentifier,
	@permit bigint OUTPUT,
	@usage bigint OUTPUT
AS
	SET NOCOUNT ON
	SELECT @permit = du_permitMboxSize, @usage = du_usedMboxSize FROM dbo.McDomainUser WHERE du_id = @duId
GO

IF OBJECT_ID('[dbo].[McDomainUserGetFileboxUsage]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserGetFileboxUsage]
GO
CREATE PROCEDURE [dbo].[McDomainUserGetFileboxUsage]
	@duId uniqueidentifier,
	@permit bigint OUTPUT,
	@usage bigint OUTPUT
AS
	SET NOCOUNT ON
	SELECT @permit = du_permitFboxSize FROM dbo.McDomainUser WHERE du_id = @duId
	SELECT @usage = ISNULL(SUM(fb_usedSize), CAST(0 AS bigint)) FROM dbo.McRsFileBox WHERE fb_ownerId = @duId
GO

IF OBJECT_ID('[dbo].[McDomainUserUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserUpdate]
GO
CREATE PROCEDURE [dbo].[McDomainUserUpdate]
	@duId uniqueidentifier,
	@name nvarchar(128),
	@pwd nvarchar(256),
	@status int,
	@forward int,
	@forwardList nvarchar(max),
	@useSignature bit,
	@textSignature nvarchar(max),
	@htmlSignature nvarchar(max),
	@permitMboxSize bigint,
	@spamOption int,
	@permitProtocol int,
	@permitFboxSize bigint,
	@imapClient int,
	@etcFlag int,
	@permitSentDaily int
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomainUser SET du_pwdSetDate = GETUTCDATE() WHERE du_id = @duId AND du_pwd <> @pwd
	UPDATE dbo.McDomainUser SET du_name = @name, du_pwd = @pwd, du_status = @status, du_forward = @forward, du_forwardList = @forwardList,
		du_useSignature = @useSignature, du_textSignature = @textSignature, du_htmlSignature = @htmlSignature,
		du_permitMboxSize = @permitMboxSize, du_SpamOption = @spamOption, du_permitProtocol = @permitProtocol, du_permitFboxSize = @permitFboxSize,
		du_imapclient = @imapClient, du_etcflag = @etcFlag, du_permitSentDaily = @permitSentDaily
		WHERE du_id = @duId
GO

IF OBJECT_ID('[dbo].[McDomainUserUpdateDesc]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserUpdateDesc]
GO
CREATE PROCEDURE [dbo].[McDomainUserUpdateDesc]
	@duId uniqueidentifier,
	@desc nvarchar(256)
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomainUser SET du_desc = @desc WHERE du_id = @duId
GO

IF OBJECT_ID('[dbo].[McDomainUserUpdate2ndUserId]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserUpdate2ndUserId]
GO
CREATE PROCEDURE [dbo].[McDomainUserUpdate2ndUserId]
	@duId uniqueidentifier,
	@userId2 nvarchar(64)
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomainUser SET du_2ndUserId = @userId2 WHERE du_id = @duId
GO

IF OBJECT_ID('[dbo].[McDomainUserDisplayNameUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserDisplayNameUpdate]
GO
CREATE PROCEDURE [dbo].[McDomainUserDisplayNameUpdate]
	@duId uniqueidentifier,
	@name nvarchar(128)
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomainUser SET du_name = @name WHERE du_id = @duId
GO

IF OBJECT_ID('[dbo].[McDomainUserUpdateOtpSecret]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserUpdateOtpSecret]
GO
CREATE PROCEDURE [dbo].[McDomainUserUpdateOtpSecret]
	@duId uniqueidentifier,
	@otpSecret nvarchar(128)
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomainUser SET du_otpSecret = @otpSecret WHERE du_id = @duId
GO

IF OBJECT_ID('[dbo].[McDomainUserInfoSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserInfoSelectById]
GO
CREATE PROCEDURE [dbo].[McDomainUserInfoSelectById]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT du_id, du_firstname, du_lastname, du_home_street, du_home_city, du_home_zipcode, du_home_state, du_home_country, du_home_phone, du_home_mobile,
		du_job_street, du_job_city, du_job_zipcode, du_job_state, du_job_country, du_job_webpage, du_job_phone, du_job_fax, du_job_company, du_job_title, du_job_department,
		du_memo, DATALENGTH(du_picture) AS picturelen FROM dbo.McDomainUserInfo WHERE du_id = @duId
GO

IF OBJECT_ID('[dbo].[McDomainUserInfoUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserInfoUpdate]
GO
CREATE PROCEDURE [dbo].[McDomainUserInfoUpdate]
	@duId uniqueidentifier,
	@firstName nvarchar(256), @lastName nvarchar(256), @middleName nvarchar(256), @displayName nvarchar(256), @nickName nvarchar(256), @email nvarchar(256),
	@homeStreet nvarchar(256), @homeCity nvarchar(256), @homeZipcode nvarchar(256), @homeState nvarchar(256), @homeCountry nvarchar(256),
	@homePhone nvarchar(256), @homeFax nvarchar(256), @homeMobile nvarchar(256), @homePage nvarchar(256),
	@jobStreet nvarchar(256), @jobCity nvarchar(256), @jobZipcode nvarchar(256), @jobState nvarchar(256), @jobCountry nvarchar(256),
	@jobWebpage nvarchar(256), @jobPhone nvarchar(256), @jobFax nvarchar(256), @jobPager nvarchar(256),
	@jobCompany nvarchar(256), @jobTitle nvarchar(256), @jobDepartment nvarchar(256), @jobOffice nvarchar(256),
	@memo nvarchar(max),
	@pointer binary(16) OUTPUT
AS
	SET NOCOUNT ON
	IF NOT EXISTS (SELECT * FROM dbo.McDomainUserInfo WHERE du_id = @duId)
		INSERT INTO dbo.McDomainUserInfo (du_id) VALUES (@duId)
	UPDATE dbo.McDomainUserInfo SET du_firstname = @firstName, du_lastname = @lastName,
		du_home_street = @homeStreet, du_home_city = @homeCity, du_home_zipcode = @homeZipcode, du_home_state = @homeState, du_home_country = @homeCountry,
		du_home_phone = @homePhone, du_home_mobile = @homeMobile,
		du_job_street = @jobStreet, du_job_city = @jobCity, du_job_zipcode = @jobZipcode, du_job_state = @jobState, du_job_country = @jobCountry,
		du_job_webpage = @jobWebpage, du_job_phone = @jobPhone, du_job_fax = @jobFax,
		du_job_company = @jobCompany, du_job_title = @jobTitle, du_job_department = @jobDepartment, du_memo = @memo, du_picture = ISNULL(du_picture, 0x)
		WHERE du_id = @duId
	SELECT @pointer = TEXTPTR(du_picture) FROM dbo.McDomainUserInfo WHERE du_id = @duId
GO

IF OBJECT_ID('[dbo].[McSystemAdminSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McSystemAdminSelectAll]
GO
CREATE PROCEDURE [dbo].[McSystemAdminSelectAll]
AS
	SET NOCOUNT ON
	SELECT sa_id, sa_name, sa_lastlogon FROM dbo.McSystemAdmin ORDER BY sa_id
GO

IF OBJECT_ID('[dbo].[McSystemAdminDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McSystemAdminDelete]
GO
CREATE PROCEDURE [dbo].[McSystemAdminDelete]
	@saId nvarchar(64)
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McSystemAdmin WHERE sa_id = @saId
GO

-- == Access groups and resource access (W3) ==
IF OBJECT_ID('[dbo].[McAccessGroupSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McAccessGroupSelectById]
GO
CREATE PROCEDURE [dbo].[McAccessGroupSelectById]
	@agId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ag_id, dm_id, ag_name, ag_desc, ag_type FROM dbo.McAccessGroup WHERE ag_id = @agId
GO

IF OBJECT_ID('[dbo].[McAccessGroupUserSelectByGroup]') IS NOT NULL DROP PROCEDURE [dbo].[McAccessGroupUserSelectByGroup]
GO
CREATE PROCEDURE [dbo].[McAccessGroupUserSelectByGroup]
	@agId uniqueidentifier,
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT u.du_id, u.du_userId, u.du_name FROM dbo.McAccessGroupUser gu INNER JOIN dbo.McDomainUser u ON gu.du_id = u.du_id
		WHERE gu.ag_id = @agId AND u.dm_id = @dmId ORDER BY u.du_userId
GO

IF OBJECT_ID('[dbo].[McAccessGroupInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McAccessGroupInsert]
GO
CREATE PROCEDURE [dbo].[McAccessGroupInsert]
	@dmId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256)
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.McAccessGroup WHERE dm_id = @dmId AND ag_name = @name)
	BEGIN
		RAISERROR('The access group name is in use.', 16, 1)
		RETURN
	END
	DECLARE @agId uniqueidentifier
	SET @agId = NEWID()
	INSERT INTO dbo.McAccessGroup (ag_id, dm_id, ag_name, ag_desc, ag_type) VALUES (@agId, @dmId, @name, @desc, 4)
	SELECT @agId
GO

IF OBJECT_ID('[dbo].[McAccessGroupUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McAccessGroupUpdate]
GO
CREATE PROCEDURE [dbo].[McAccessGroupUpdate]
	@agId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256)
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.McAccessGroup g INNER JOIN dbo.McAccessGroup o ON g.dm_id = o.dm_id
		WHERE o.ag_id = @agId AND g.ag_id <> @agId AND g.ag_name = @name)
	BEGIN
		RAISERROR('The access group name is in use.', 16, 1)
		RETURN
	END
	UPDATE dbo.McAccessGroup SET ag_name = @name, ag_desc = ISNULL(@desc, ag_desc) WHERE ag_id = @agId
GO

IF OBJECT_ID('[dbo].[McAccessGroupUserDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McAccessGroupUserDelete]
GO
CREATE PROCEDURE [dbo].[McAccessGroupUserDelete]
	@agId uniqueidentifier,
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McAccessGroupUser WHERE ag_id = @agId AND du_id = @duId
GO

IF OBJECT_ID('[dbo].[McRefereeSelectByOwner]') IS NOT NULL DROP PROCEDURE [dbo].[McRefereeSelectByOwner]
GO
CREATE PROCEDURE [dbo].[McRefereeSelectByOwner]
	@dmId uniqueidentifier,
	@owner nvarchar(64)
AS
	SET NOCOUNT ON
	SELECT rf_referee FROM dbo.McReferee WHERE dm_id = @dmId AND rf_owner = @owner
GO

IF OBJECT_ID('[dbo].[McRefereeInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McRefereeInsert]
GO
CREATE PROCEDURE [dbo].[McRefereeInsert]
	@dmId uniqueidentifier,
	@owner nvarchar(64),
	@referee nvarchar(256)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McReferee (dm_id, rf_owner, rf_referee) VALUES (@dmId, @owner, @referee)
GO

IF OBJECT_ID('[dbo].[McRefereeDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McRefereeDelete]
GO
CREATE PROCEDURE [dbo].[McRefereeDelete]
	@dmId uniqueidentifier,
	@owner nvarchar(64)
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McReferee WHERE dm_id = @dmId AND rf_owner = @owner
GO

IF OBJECT_ID('[dbo].[McMailingListExistAccount]') IS NOT NULL DROP PROCEDURE [dbo].[McMailingListExistAccount]
GO
CREATE PROCEDURE [dbo].[McMailingListExistAccount]
	@dmId uniqueidentifier,
	@account nvarchar(64)
AS
	SET NOCOUNT ON
	SELECT COUNT(*) FROM dbo.McMailingList WHERE dm_id = @dmId AND LOWER(ml_mailId) = LOWER(@account)
GO

IF OBJECT_ID('[dbo].[McRetireeSelectByDuId]') IS NOT NULL DROP PROCEDURE [dbo].[McRetireeSelectByDuId]
GO
CREATE PROCEDURE [dbo].[McRetireeSelectByDuId]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT du_id, rt_time FROM dbo.McRetiree WHERE du_id = @duId
GO

IF OBJECT_ID('[dbo].[McRetireeInsertOrUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McRetireeInsertOrUpdate]
GO
CREATE PROCEDURE [dbo].[McRetireeInsertOrUpdate]
	@duId uniqueidentifier,
	@rtTime datetime
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.McRetiree WHERE du_id = @duId)
		UPDATE dbo.McRetiree SET rt_time = @rtTime WHERE du_id = @duId
	ELSE
		INSERT INTO dbo.McRetiree (du_id, rt_time) VALUES (@duId, @rtTime)
GO

IF OBJECT_ID('[dbo].[McRetireeDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McRetireeDelete]
GO
CREATE PROCEDURE [dbo].[McRetireeDelete]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McRetiree WHERE du_id = @duId
GO

IF OBJECT_ID('[dbo].[McAccessGroupDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McAccessGroupDelete]
GO
CREATE PROCEDURE [dbo].[McAccessGroupDelete]
	@agId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McAccessGroupUser WHERE ag_id = @agId
	DELETE FROM dbo.McResourceAccessGroup WHERE ag_id = @agId
	DELETE FROM dbo.McAccessGroup WHERE ag_id = @agId
GO

IF OBJECT_ID('[dbo].[McResourceAccessGroupSelectByResource]') IS NOT NULL DROP PROCEDURE [dbo].[McResourceAccessGroupSelectByResource]
GO
CREATE PROCEDURE [dbo].[McResourceAccessGroupSelectByResource]
	@resourceId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT g.ag_id, g.ag_name, g.ag_type, r.resourceId, r.accessFlag FROM dbo.McResourceAccessGroup r INNER JOIN dbo.McAccessGroup g ON r.ag_id = g.ag_id
		WHERE r.resourceId = @resourceId ORDER BY g.ag_type, g.ag_name
GO

IF OBJECT_ID('[dbo].[McResourceDomainUserSelectByResource]') IS NOT NULL DROP PROCEDURE [dbo].[McResourceDomainUserSelectByResource]
GO
CREATE PROCEDURE [dbo].[McResourceDomainUserSelectByResource]
	@resourceId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT u.du_id, u.du_userId, u.du_name, r.resourceId, r.accessFlag FROM dbo.McResourceDomainUser r INNER JOIN dbo.McDomainUser u ON r.du_id = u.du_id
		WHERE r.resourceId = @resourceId ORDER BY u.du_userId
GO

IF OBJECT_ID('[dbo].[McResourceAccessGroupInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McResourceAccessGroupInsert]
GO
CREATE PROCEDURE [dbo].[McResourceAccessGroupInsert]
	@agId uniqueidentifier,
	@resourceId uniqueidentifier,
	@accessFlag int
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.McResourceAccessGroup WHERE ag_id = @agId AND resourceId = @resourceId)
		UPDATE dbo.McResourceAccessGroup SET accessFlag = @accessFlag WHERE ag_id = @agId AND resourceId = @resourceId
	ELSE
		INSERT INTO dbo.McResourceAccessGroup (ag_id, resourceId, accessFlag) VALUES (@agId, @resourceId, @accessFlag)
GO

IF OBJECT_ID('[dbo].[McResourceAccessGroupDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McResourceAccessGroupDelete]
GO
CREATE PROCEDURE [dbo].[McResourceAccessGroupDelete]
	@agId uniqueidentifier,
	@resourceId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McResourceAccessGroup WHERE ag_id = @agId AND resourceId = @resourceId
GO

IF OBJECT_ID('[dbo].[McResourceDomainUserDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McResourceDomainUserDelete]
GO
CREATE PROCEDURE [dbo].[McResourceDomainUserDelete]
	@duId uniqueidentifier,
	@resourceId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McResourceDomainUser WHERE du_id = @duId AND resourceId = @resourceId
GO

IF OBJECT_ID('[dbo].[McRsOrganizationSelectByOwner]') IS NOT NULL DROP PROCEDURE [dbo].[McRsOrganizationSelectByOwner]
GO
CREATE PROCEDURE [dbo].[McRsOrganizationSelectByOwner]
	@ownerId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT or_id, or_owner_id, or_name, or_desc FROM dbo.McRsOrganization WHERE or_owner_id = @ownerId ORDER BY or_name
GO

IF OBJECT_ID('[dbo].[McMailboxFolderSelectRoot]') IS NOT NULL DROP PROCEDURE [dbo].[McMailboxFolderSelectRoot]
GO
CREATE PROCEDURE [dbo].[McMailboxFolderSelectRoot]
	@duId uniqueidentifier,
	@name nvarchar(64)
AS
	SET NOCOUNT ON
	SELECT f.md_id, f.mb_id, f.md_name, f.md_parent FROM dbo.McMailboxFolder f INNER JOIN dbo.McRsMailbox m ON f.mb_id = m.mb_id
		WHERE m.mb_ownerId = @duId AND m.mb_name = @name AND f.md_parent = '00000000-0000-0000-0000-000000000000'
GO

IF OBJECT_ID('[dbo].[PsConfirmRuleSelectByDmId]') IS NOT NULL DROP PROCEDURE [dbo].[PsConfirmRuleSelectByDmId]
GO
CREATE PROCEDURE [dbo].[PsConfirmRuleSelectByDmId]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT r.cr_id, r.dm_id, r.cr_name, r.cr_flag, u.du_id, u.du_userId, u.du_name,
		(SELECT COUNT(*) FROM dbo.PsConfirmRuleSender s WHERE s.cr_id = r.cr_id) AS cr_sendercount
		FROM dbo.PsConfirmRule r INNER JOIN dbo.McDomainUser u ON r.cr_id = u.du_id WHERE r.dm_id = @dmId ORDER BY u.du_name
GO

IF OBJECT_ID('[dbo].[PsConfirmRuleSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[PsConfirmRuleSelectById]
GO
CREATE PROCEDURE [dbo].[PsConfirmRuleSelectById]
	@crId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT r.cr_id, r.dm_id, r.cr_name, r.cr_flag, u.du_id, u.du_userId, u.du_name
		FROM dbo.PsConfirmRule r INNER JOIN dbo.McDomainUser u ON r.cr_id = u.du_id WHERE r.cr_id = @crId
GO

IF OBJECT_ID('[dbo].[PsConfirmRuleInsert]') IS NOT NULL DROP PROCEDURE [dbo].[PsConfirmRuleInsert]
GO
CREATE PROCEDURE [dbo].[PsConfirmRuleInsert]
	@dmId uniqueidentifier,
	@confirmerId uniqueidentifier,
	@name nvarchar(256),
	@flag int
AS
	SET NOCOUNT ON
	INSERT INTO dbo.PsConfirmRule (cr_id, dm_id, cr_name, cr_flag) VALUES (@confirmerId, @dmId, @name, @flag)
GO

IF OBJECT_ID('[dbo].[PsConfirmRuleUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[PsConfirmRuleUpdate]
GO
CREATE PROCEDURE [dbo].[PsConfirmRuleUpdate]
	@crId uniqueidentifier,
	@name nvarchar(256),
	@flag int
AS
	SET NOCOUNT ON
	UPDATE dbo.PsConfirmRule SET cr_name = @name, cr_flag = @flag WHERE cr_id = @crId
GO

IF OBJECT_ID('[dbo].[PsConfirmRuleDelete]') IS NOT NULL DROP PROCEDURE [dbo].[PsConfirmRuleDelete]
GO
CREATE PROCEDURE [dbo].[PsConfirmRuleDelete]
	@crId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.PsConfirmRuleSender WHERE cr_id = @crId
	DELETE FROM dbo.PsConfirmRule WHERE cr_id = @crId
GO

IF OBJECT_ID('[dbo].[PsConfirmRuleSenderSelectByCrId]') IS NOT NULL DROP PROCEDURE [dbo].[PsConfirmRuleSenderSelectByCrId]
GO
CREATE PROCEDURE [dbo].[PsConfirmRuleSenderSelectByCrId]
	@crId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT cr_id, cr_senderid, cr_sendername FROM dbo.PsConfirmRuleSender WHERE cr_id = @crId ORDER BY cr_sendername
GO

IF OBJECT_ID('[dbo].[PsConfirmRuleSenderInsert]') IS NOT NULL DROP PROCEDURE [dbo].[PsConfirmRuleSenderInsert]
GO
CREATE PROCEDURE [dbo].[PsConfirmRuleSenderInsert]
	@crId uniqueidentifier,
	@senderId uniqueidentifier,
	@senderName nvarchar(256)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.PsConfirmRuleSender (cr_id, cr_senderid, cr_sendername) VALUES (@crId, @senderId, @senderName)
GO

IF OBJECT_ID('[dbo].[PsConfirmRuleSenderDelete]') IS NOT NULL DROP PROCEDURE [dbo].[PsConfirmRuleSenderDelete]
GO
CREATE PROCEDURE [dbo].[PsConfirmRuleSenderDelete]
	@crId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.PsConfirmRuleSender WHERE cr_id = @crId
GO

IF OBJECT_ID('[dbo].[McOrganizationSelectByOrId]') IS NOT NULL DROP PROCEDURE [dbo].[McOrganizationSelectByOrId]
GO
CREATE PROCEDURE [dbo].[McOrganizationSelectByOrId]
	@orId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT orz_id, or_id, orz_parent, orz_type, orz_name, orz_member_id, ort_id, orz_vieworder FROM dbo.McOrganization WHERE or_id = @orId
GO

-- == Spam-out, antivirus and RTDS (W10) ==
IF OBJECT_ID('[dbo].[McSpamoutMsgSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McSpamoutMsgSelectAll]
GO
CREATE PROCEDURE [dbo].[McSpamoutMsgSelectAll]
	@mode int
AS
	SET NOCOUNT ON
	SELECT mm_id, fg_id, mm_mode, mm_rsTime, mm_fromAddr, mm_toAddr, mm_subject, mm_size, mm_prob, mm_classifier, mm_learned FROM dbo.McSpamoutMsg WHERE mm_mode = @mode
GO

IF OBJECT_ID('[dbo].[McSpamoutMsgDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McSpamoutMsgDelete]
GO
CREATE PROCEDURE [dbo].[McSpamoutMsgDelete]
	@mmId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McSpamoutMsg WHERE mm_id = @mmId
GO

IF OBJECT_ID('[dbo].[McSpamoutMsgUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McSpamoutMsgUpdate]
GO
CREATE PROCEDURE [dbo].[McSpamoutMsgUpdate]
	@mmId uniqueidentifier,
	@mode int,
	@learned int
AS
	SET NOCOUNT ON
	UPDATE dbo.McSpamoutMsg SET mm_mode = @mode, mm_learned = @learned WHERE mm_id = @mmId
GO

IF OBJECT_ID('[dbo].[McSpamoutMsgUpdateUnlearn]') IS NOT NULL DROP PROCEDURE [dbo].[McSpamoutMsgUpdateUnlearn]
GO
CREATE PROCEDURE [dbo].[McSpamoutMsgUpdateUnlearn]
AS
	SET NOCOUNT ON
	UPDATE dbo.McSpamoutMsg SET mm_learned = 0
GO

IF OBJECT_ID('[dbo].[McSpamoutCorpusDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McSpamoutCorpusDelete]
GO
CREATE PROCEDURE [dbo].[McSpamoutCorpusDelete]
	@userId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McSpamoutCorpus WHERE so_userid = @userId
GO

IF OBJECT_ID('[dbo].[McSpamoutCorpusSelectWord]') IS NOT NULL DROP PROCEDURE [dbo].[McSpamoutCorpusSelectWord]
GO
CREATE PROCEDURE [dbo].[McSpamoutCorpusSelectWord]
	@userId uniqueidentifier,
	@word nvarchar(256)
AS
	SET NOCOUNT ON
	SELECT so_word, so_ham, so_spam FROM dbo.McSpamoutCorpus WHERE so_userid = @userId AND so_word = @word
GO

IF OBJECT_ID('[dbo].[McSpamoutCorpusGetWordCount]') IS NOT NULL DROP PROCEDURE [dbo].[McSpamoutCorpusGetWordCount]
GO
CREATE PROCEDURE [dbo].[McSpamoutCorpusGetWordCount]
	@userId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT COUNT(*) AS wordcount FROM dbo.McSpamoutCorpus WHERE so_userid = @userId
GO

IF OBJECT_ID('[dbo].[McGlobalSpamoutUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McGlobalSpamoutUpdate]
GO
CREATE PROCEDURE [dbo].[McGlobalSpamoutUpdate]
	@keepSoMailDay int,
	@hamLimit float,
	@spamLimit float,
	@spamoutFlag bit
AS
	SET NOCOUNT ON
	UPDATE dbo.McGlobal SET KeepSoMailDay = @keepSoMailDay, HamLimit = @hamLimit, SpamLimit = @spamLimit, SpamoutFlag = @spamoutFlag
GO

IF OBJECT_ID('[dbo].[McGlobalAvUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McGlobalAvUpdate]
GO
CREATE PROCEDURE [dbo].[McGlobalAvUpdate]
	@useAv int
AS
	SET NOCOUNT ON
	UPDATE dbo.McGlobal SET UseAv = @useAv
GO

IF OBJECT_ID('[dbo].[McPop3SetReqFlag]') IS NOT NULL DROP PROCEDURE [dbo].[McPop3SetReqFlag]
GO
CREATE PROCEDURE [dbo].[McPop3SetReqFlag]
AS
	SET NOCOUNT ON
	UPDATE dbo.McPop3 SET p3_reqflag = 1
GO

IF OBJECT_ID('[dbo].[McImapSetReqFlag]') IS NOT NULL DROP PROCEDURE [dbo].[McImapSetReqFlag]
GO
CREATE PROCEDURE [dbo].[McImapSetReqFlag]
AS
	SET NOCOUNT ON
	UPDATE dbo.McImap SET im_reqflag = 1
GO

IF OBJECT_ID('[dbo].[McBlockedIPSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[McBlockedIPSelectAll]
GO
CREATE PROCEDURE [dbo].[McBlockedIPSelectAll]
AS
	SET NOCOUNT ON
	SELECT bi_ip, bi_blocktime, bi_lastblocktime, bi_category, bi_blockcount, bi_desc FROM dbo.McBlockedIP
GO

IF OBJECT_ID('[dbo].[McBlockedIPDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McBlockedIPDelete]
GO
CREATE PROCEDURE [dbo].[McBlockedIPDelete]
	@ip nvarchar(40)
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McBlockedIP WHERE bi_ip = @ip
GO

IF OBJECT_ID('[dbo].[McDomainUserSelectAllAddress]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserSelectAllAddress]
GO
CREATE PROCEDURE [dbo].[McDomainUserSelectAllAddress]
AS
	SET NOCOUNT ON
	SELECT u.du_userId + '@' + d.dm_name AS du_mailaddr, u.du_id FROM dbo.McDomainUser u INNER JOIN dbo.McDomain d ON d.dm_id = u.dm_id ORDER BY d.dm_name, u.du_userId
GO

-- == Mail-server settings (W7) ==
IF OBJECT_ID('[dbo].[McSmtpRSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpRSelectById]
GO
CREATE PROCEDURE [dbo].[McSmtpRSelectById]
	@srId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT * FROM dbo.McSmtpR WHERE sr_id = @srId
GO

IF OBJECT_ID('[dbo].[McSmtpRUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpRUpdate]
GO
CREATE PROCEDURE [dbo].[McSmtpRUpdate]
	@srId uniqueidentifier,
	@srIp nvarchar(40),
	@srPort int,
	@srReqflag int,
	@srDnsIp1 nvarchar(40),
	@srDnsIp2 nvarchar(40),
	@srListenType int,
	@srListenAllowIps nvarchar(2000),
	@srListenDenyIps nvarchar(2000),
	@srRelayType int,
	@srRelayAllowIps nvarchar(2000),
	@srRelayDenyIps nvarchar(2000),
	@srAuthType int,
	@srEtcflag int
AS
	SET NOCOUNT ON
	UPDATE dbo.McSmtpR SET sr_ip = @srIp, sr_port = @srPort, sr_reqflag = @srReqflag, sr_dnsIp1 = @srDnsIp1, sr_dnsIp2 = @srDnsIp2,
		sr_listenType = @srListenType, sr_listenAllowIps = @srListenAllowIps, sr_listenDenyIps = @srListenDenyIps,
		sr_relayType = @srRelayType, sr_relayAllowIps = @srRelayAllowIps, sr_relayDenyIps = @srRelayDenyIps,
		sr_authType = @srAuthType, sr_etcflag = @srEtcflag
	WHERE sr_id = @srId
GO

IF OBJECT_ID('[dbo].[McSmtpRUpdate2]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpRUpdate2]
GO
CREATE PROCEDURE [dbo].[McSmtpRUpdate2]
	@srId uniqueidentifier,
	@srReqflag int,
	@srUselock int,
	@srLocktime int,
	@srLockfail int
AS
	SET NOCOUNT ON
	UPDATE dbo.McSmtpR SET sr_reqflag = @srReqflag, sr_uselock = @srUselock, sr_locktime = @srLocktime, sr_lockfail = @srLockfail WHERE sr_id = @srId
GO

IF OBJECT_ID('[dbo].[McSmtpRUpdate3]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpRUpdate3]
GO
CREATE PROCEDURE [dbo].[McSmtpRUpdate3]
	@srId uniqueidentifier,
	@srIntranet int,
	@srIntranetIps nvarchar(2000)
AS
	SET NOCOUNT ON
	UPDATE dbo.McSmtpR SET sr_intranet = @srIntranet, sr_intranet_ips = @srIntranetIps WHERE sr_id = @srId
GO

IF OBJECT_ID('[dbo].[McPop3SelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McPop3SelectById]
GO
CREATE PROCEDURE [dbo].[McPop3SelectById]
	@p3Id uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT * FROM dbo.McPop3 WHERE p3_id = @p3Id
GO

IF OBJECT_ID('[dbo].[McPop3Update]') IS NOT NULL DROP PROCEDURE [dbo].[McPop3Update]
GO
CREATE PROCEDURE [dbo].[McPop3Update]
	@p3Id uniqueidentifier,
	@p3Ip nvarchar(40),
	@p3Port int,
	@p3SslPort int,
	@p3Reqflag int,
	@p3ListenType int,
	@p3ListenAllowIps nvarchar(2000),
	@p3ListenDenyIps nvarchar(2000),
	@p3AuthType int,
	@p3Etcflag int
AS
	SET NOCOUNT ON
	UPDATE dbo.McPop3 SET p3_ip = @p3Ip, p3_port = @p3Port, p3_ssl_port = @p3SslPort, p3_reqflag = @p3Reqflag, p3_listenType = @p3ListenType,
		p3_listenAllowIps = @p3ListenAllowIps, p3_listenDenyIps = @p3ListenDenyIps, p3_authType = @p3AuthType, p3_etcflag = @p3Etcflag
	WHERE p3_id = @p3Id
GO

IF OBJECT_ID('[dbo].[McPop3Update2]') IS NOT NULL DROP PROCEDURE [dbo].[McPop3Update2]
GO
CREATE PROCEDURE [dbo].[McPop3Update2]
	@p3Id uniqueidentifier,
	@p3Reqflag int,
	@p3Uselock int,
	@p3Locktime int,
	@p3Lockfail int
AS
	SET NOCOUNT ON
	UPDATE dbo.McPop3 SET p3_reqflag = @p3Reqflag, p3_uselock = @p3Uselock, p3_locktime = @p3Locktime, p3_lockfail = @p3Lockfail WHERE p3_id = @p3Id
GO

IF OBJECT_ID('[dbo].[McPop3Update3]') IS NOT NULL DROP PROCEDURE [dbo].[McPop3Update3]
GO
CREATE PROCEDURE [dbo].[McPop3Update3]
	@p3Id uniqueidentifier,
	@p3Intranet int,
	@p3IntranetIps nvarchar(2000)
AS
	SET NOCOUNT ON
	UPDATE dbo.McPop3 SET p3_intranet = @p3Intranet, p3_intranet_ips = @p3IntranetIps WHERE p3_id = @p3Id
GO

IF OBJECT_ID('[dbo].[McImapSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McImapSelectById]
GO
CREATE PROCEDURE [dbo].[McImapSelectById]
	@imId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT * FROM dbo.McImap WHERE im_id = @imId
GO

IF OBJECT_ID('[dbo].[McImapUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McImapUpdate]
GO
CREATE PROCEDURE [dbo].[McImapUpdate]
	@imId uniqueidentifier,
	@imIp nvarchar(40),
	@imPort int,
	@imSslPort int,
	@imReqflag int,
	@imListenType int,
	@imListenAllowIps nvarchar(2000),
	@imListenDenyIps nvarchar(2000),
	@imAuthType int,
	@imEtcflag int
AS
	SET NOCOUNT ON
	UPDATE dbo.McImap SET im_ip = @imIp, im_port = @imPort, im_ssl_port = @imSslPort, im_reqflag = @imReqflag, im_listenType = @imListenType,
		im_listenAllowIps = @imListenAllowIps, im_listenDenyIps = @imListenDenyIps, im_authType = @imAuthType, im_etcflag = @imEtcflag
	WHERE im_id = @imId
GO

IF OBJECT_ID('[dbo].[McImapUpdate2]') IS NOT NULL DROP PROCEDURE [dbo].[McImapUpdate2]
GO
CREATE PROCEDURE [dbo].[McImapUpdate2]
	@imId uniqueidentifier,
	@imReqflag int,
	@imUselock int,
	@imLocktime int,
	@imLockfail int
AS
	SET NOCOUNT ON
	UPDATE dbo.McImap SET im_reqflag = @imReqflag, im_uselock = @imUselock, im_locktime = @imLocktime, im_lockfail = @imLockfail WHERE im_id = @imId
GO

IF OBJECT_ID('[dbo].[McImapUpdate3]') IS NOT NULL DROP PROCEDURE [dbo].[McImapUpdate3]
GO
CREATE PROCEDURE [dbo].[McImapUpdate3]
	@imId uniqueidentifier,
	@imIntranet int,
	@imIntranetIps nvarchar(2000)
AS
	SET NOCOUNT ON
	UPDATE dbo.McImap SET im_intranet = @imIntranet, im_intranet_ips = @imIntranetIps WHERE im_id = @imId
GO

IF OBJECT_ID('[dbo].[McSmtprSetReqFlag]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtprSetReqFlag]
GO
CREATE PROCEDURE [dbo].[McSmtprSetReqFlag]
AS
	SET NOCOUNT ON
	UPDATE dbo.McSmtpR SET sr_reqflag = 1
GO

IF OBJECT_ID('[dbo].[McSmtpSSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpSSelectById]
GO
CREATE PROCEDURE [dbo].[McSmtpSSelectById]
	@ssId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT * FROM dbo.McSmtpS WHERE ss_id = @ssId
GO

IF OBJECT_ID('[dbo].[McSmtpSUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpSUpdate]
GO
CREATE PROCEDURE [dbo].[McSmtpSUpdate]
	@ssId uniqueidentifier,
	@ssIp nvarchar(40),
	@ssReqflag int,
	@ssDnsIp1 nvarchar(40),
	@ssDnsIp2 nvarchar(40),
	@ssUseOutbound bit,
	@ssOutboundIp nvarchar(256),
	@ssOutboundPort int,
	@ssOutboundAuthId nvarchar(256),
	@ssOutboundAuthPwd nvarchar(256),
	@ssEtcflag int,
	@ssPermitdomain nvarchar(2000),
	@ssRetfromname1 nvarchar(256),
	@ssRetsubject1 nvarchar(256),
	@ssRetmsg1 nvarchar(2000),
	@ssRetfromname2 nvarchar(256),
	@ssRetsubject2 nvarchar(256),
	@ssRetmsg2 nvarchar(2000)
AS
	SET NOCOUNT ON
	UPDATE dbo.McSmtpS SET ss_ip = @ssIp, ss_reqflag = @ssReqflag, ss_dnsIp1 = @ssDnsIp1, ss_dnsIp2 = @ssDnsIp2,
		ss_useOutbound = @ssUseOutbound, ss_outboundIp = @ssOutboundIp, ss_outboundPort = @ssOutboundPort,
		ss_outboundAuthId = @ssOutboundAuthId, ss_outboundAuthPwd = @ssOutboundAuthPwd, ss_etcflag = @ssEtcflag,
		ss_permitdomain = @ssPermitdomain, ss_retfromname1 = @ssRetfromname1, ss_retsubject1 = @ssRetsubject1, ss_retmsg1 = @ssRetmsg1,
		ss_retfromname2 = @ssRetfromname2, ss_retsubject2 = @ssRetsubject2, ss_retmsg2 = @ssRetmsg2
	WHERE ss_id = @ssId
GO

IF OBJECT_ID('[dbo].[McSmtpsMsgQueueSelectLength]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpsMsgQueueSelectLength]
GO
CREATE PROCEDURE [dbo].[McSmtpsMsgQueueSelectLength]
	@ssId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT COUNT(*) FROM dbo.McSmtpsMsgQueue WHERE ss_id = @ssId
GO

IF OBJECT_ID('[dbo].[McSmtpsMsgQueueSelectTop2]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpsMsgQueueSelectTop2]
GO
CREATE PROCEDURE [dbo].[McSmtpsMsgQueueSelectTop2]
	@ssId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT TOP 100 sq_msgid FROM dbo.McSmtpsMsgQueue WHERE ss_id = @ssId
GO

IF OBJECT_ID('[dbo].[McSmtpsMsgQueueDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpsMsgQueueDelete]
GO
CREATE PROCEDURE [dbo].[McSmtpsMsgQueueDelete]
	@sqMsgid uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McSmtpsMsgQueue WHERE sq_msgid = @sqMsgid
GO

IF OBJECT_ID('[dbo].[McGlobalKeepDayUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[McGlobalKeepDayUpdate]
GO
CREATE PROCEDURE [dbo].[McGlobalKeepDayUpdate]
	@keepSmtpRLogDay int,
	@keepSmtpSLogDay int,
	@keepPop3LogDay int,
	@keepWebLogDay int,
	@keepEventLogDay int,
	@keepSendFailMailDay int,
	@keepTrashboxDay int
AS
	SET NOCOUNT ON
	UPDATE dbo.McGlobal SET KeepSmtpRLogDay = @keepSmtpRLogDay, KeepSmtpSLogDay = @keepSmtpSLogDay, KeepPop3LogDay = @keepPop3LogDay,
		KeepWebLogDay = @keepWebLogDay, KeepEventLogDay = @keepEventLogDay, KeepSendFailMailDay = @keepSendFailMailDay, KeepTrashboxDay = @keepTrashboxDay
GO

IF OBJECT_ID('[dbo].[McIp4DomesticUserDefinedSelect]') IS NOT NULL DROP PROCEDURE [dbo].[McIp4DomesticUserDefinedSelect]
GO
CREATE PROCEDURE [dbo].[McIp4DomesticUserDefinedSelect]
AS
	SET NOCOUNT ON
	SELECT mi_sno, mi_eno, mi_snoip, mi_enoip FROM dbo.McIp4DomesticUserDefined ORDER BY mi_sno
GO

IF OBJECT_ID('[dbo].[McIp4DomesticUserDefinedInsert]') IS NOT NULL DROP PROCEDURE [dbo].[McIp4DomesticUserDefinedInsert]
GO
CREATE PROCEDURE [dbo].[McIp4DomesticUserDefinedInsert]
	@miSno bigint,
	@miEno bigint,
	@miSnoip nvarchar(40),
	@miEnoip nvarchar(40)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McIp4DomesticUserDefined (mi_sno, mi_eno, mi_snoip, mi_enoip) VALUES (@miSno, @miEno, @miSnoip, @miEnoip)
GO

IF OBJECT_ID('[dbo].[McIp4DomesticUserDefinedDelete]') IS NOT NULL DROP PROCEDURE [dbo].[McIp4DomesticUserDefinedDelete]
GO
CREATE PROCEDURE [dbo].[McIp4DomesticUserDefinedDelete]
	@miSnoip nvarchar(40),
	@miEnoip nvarchar(40)
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McIp4DomesticUserDefined WHERE mi_snoip = @miSnoip AND mi_enoip = @miEnoip
GO

IF OBJECT_ID('[dbo].[WpuUserSubscriptionDeleteAll]') IS NOT NULL DROP PROCEDURE [dbo].[WpuUserSubscriptionDeleteAll]
GO
CREATE PROCEDURE [dbo].[WpuUserSubscriptionDeleteAll]
AS
	SET NOCOUNT ON
	DELETE FROM dbo.WpuUserSubscription
GO

-- == Mobile ==
IF OBJECT_ID('[dbo].[AsSyncKeyCacheSelectDevice]') IS NOT NULL DROP PROCEDURE [dbo].[AsSyncKeyCacheSelectDevice]
GO
CREATE PROCEDURE [dbo].[AsSyncKeyCacheSelectDevice]
AS
	SET NOCOUNT ON
	SELECT s.du_id, s.sc_deviceid, MAX(s.sc_devicetype) AS sc_devicetype, MAX(s.sc_synctime) AS sc_synctime,
		u.du_userId + N'@' + d.dm_name AS du_email, u.du_name
	FROM dbo.AsSyncKeyCache s INNER JOIN dbo.McDomainUser u ON u.du_id = s.du_id INNER JOIN dbo.McDomain d ON d.dm_id = u.dm_id
	GROUP BY s.du_id, s.sc_deviceid, u.du_userId, d.dm_name, u.du_name
	ORDER BY du_email, s.sc_deviceid
GO

IF OBJECT_ID('[dbo].[AsSyncKeyCacheDelete]') IS NOT NULL DROP PROCEDURE [dbo].[AsSyncKeyCacheDelete]
GO
CREATE PROCEDURE [dbo].[AsSyncKeyCacheDelete]
	@duId uniqueidentifier,
	@deviceId nvarchar(64)
AS
	SET NOCOUNT ON
	DELETE FROM dbo.AsSyncKeyCache WHERE du_id = @duId AND sc_deviceid = @deviceId
GO

-- == Reports (W9): the log rows of [@beginTime, @endTime), or their sums ==
IF OBJECT_ID('[dbo].[McSmtprLogSelectDailySum]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtprLogSelectDailySum]
GO
CREATE PROCEDURE [dbo].[McSmtprLogSelectDailySum]
	@beginTime datetime,
	@endTime datetime
AS
	SET NOCOUNT ON
	SELECT sl_btime, sl_spamtype, sl_toaddrcount, sl_relaycount, sl_recvbytes, sl_relaybytes FROM dbo.McSmtprLog
	WHERE sl_btime >= @beginTime AND sl_btime < @endTime
GO

IF OBJECT_ID('[dbo].[McSmtprLogSelectDomainSum]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtprLogSelectDomainSum]
GO
CREATE PROCEDURE [dbo].[McSmtprLogSelectDomainSum]
	@beginTime datetime,
	@endTime datetime
AS
	SET NOCOUNT ON
	SELECT SUBSTRING(sl_fromaddr, CHARINDEX('@', sl_fromaddr) + 1, 256) AS sl_domain, COUNT(*) AS sl_count,
		SUM(CASE WHEN sl_spamtype = 0 THEN 0 ELSE 1 END) AS sl_spamcount, SUM(sl_toaddrcount) AS sl_toaddrcount, SUM(sl_recvbytes) AS sl_recvbytes
	FROM dbo.McSmtprLog WHERE sl_btime >= @beginTime AND sl_btime < @endTime
	GROUP BY SUBSTRING(sl_fromaddr, CHARINDEX('@', sl_fromaddr) + 1, 256) ORDER BY COUNT(*) DESC, sl_domain
GO

IF OBJECT_ID('[dbo].[McSmtprLogSelectIpSum]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtprLogSelectIpSum]
GO
CREATE PROCEDURE [dbo].[McSmtprLogSelectIpSum]
	@beginTime datetime,
	@endTime datetime
AS
	SET NOCOUNT ON
	SELECT sl_clientip, sl_spamtype, COUNT(*) AS sl_count FROM dbo.McSmtprLog
	WHERE sl_btime >= @beginTime AND sl_btime < @endTime AND sl_spamtype <> 0
	GROUP BY sl_clientip, sl_spamtype ORDER BY COUNT(*) DESC, sl_clientip, sl_spamtype
GO

IF OBJECT_ID('[dbo].[McSmtprLogSelectAuthSum]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtprLogSelectAuthSum]
GO
CREATE PROCEDURE [dbo].[McSmtprLogSelectAuthSum]
	@beginTime datetime,
	@endTime datetime
AS
	SET NOCOUNT ON
	SELECT sl_auth, COUNT(*) AS authcount FROM dbo.McSmtprLog
	WHERE sl_btime >= @beginTime AND sl_btime < @endTime GROUP BY sl_auth
GO

IF OBJECT_ID('[dbo].[McSmtprLogSelectAuthSum2]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtprLogSelectAuthSum2]
GO
CREATE PROCEDURE [dbo].[McSmtprLogSelectAuthSum2]
	@beginTime datetime,
	@endTime datetime
AS
	SET NOCOUNT ON
	SELECT sl_clientip, sl_auth, COUNT(*) AS authcount FROM dbo.McSmtprLog
	WHERE sl_btime >= @beginTime AND sl_btime < @endTime AND sl_auth <> 0
	GROUP BY sl_clientip, sl_auth ORDER BY sl_clientip, sl_auth
GO

IF OBJECT_ID('[dbo].[McSmtpsLogSelectDailySum]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpsLogSelectDailySum]
GO
CREATE PROCEDURE [dbo].[McSmtpsLogSelectDailySum]
	@beginTime datetime,
	@endTime datetime
AS
	SET NOCOUNT ON
	SELECT sl_time, sl_errtype, sl_bytes FROM dbo.McSmtpsLog WHERE sl_time >= @beginTime AND sl_time < @endTime
GO

IF OBJECT_ID('[dbo].[McSmtpsLogSelectDomainSum]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpsLogSelectDomainSum]
GO
CREATE PROCEDURE [dbo].[McSmtpsLogSelectDomainSum]
	@beginTime datetime,
	@endTime datetime
AS
	SET NOCOUNT ON
	SELECT sl_to_domain, sl_errtype, COUNT(*) AS sl_count, SUM(sl_bytes) AS sl_bytes FROM dbo.McSmtpsLog
	WHERE sl_time >= @beginTime AND sl_time < @endTime GROUP BY sl_to_domain, sl_errtype ORDER BY sl_to_domain, sl_errtype
GO

IF OBJECT_ID('[dbo].[McSmtpsLogSelectFromDomainSum]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpsLogSelectFromDomainSum]
GO
CREATE PROCEDURE [dbo].[McSmtpsLogSelectFromDomainSum]
	@beginTime datetime,
	@endTime datetime
AS
	SET NOCOUNT ON
	SELECT sl_from_domain, sl_errtype, COUNT(*) AS sl_count, SUM(sl_bytes) AS sl_bytes FROM dbo.McSmtpsLog
	WHERE sl_time >= @beginTime AND sl_time < @endTime GROUP BY sl_from_domain, sl_errtype ORDER BY sl_from_domain, sl_errtype
GO

IF OBJECT_ID('[dbo].[McSmtpsLogSelectErrorDomain]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpsLogSelectErrorDomain]
GO
CREATE PROCEDURE [dbo].[McSmtpsLogSelectErrorDomain]
	@beginTime datetime,
	@endTime datetime
AS
	SET NOCOUNT ON
	SELECT sl_from_domain, sl_to_domain, sl_errtype, sl_errcode, COUNT(*) AS sl_count FROM dbo.McSmtpsLog
	WHERE sl_time >= @beginTime AND sl_time < @endTime AND sl_errtype <> 0
	GROUP BY sl_from_domain, sl_to_domain, sl_errtype, sl_errcode ORDER BY COUNT(*) DESC, sl_from_domain, sl_to_domain
GO

IF OBJECT_ID('[dbo].[McSmtpsLogSelectErrorDomainEx]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtpsLogSelectErrorDomainEx]
GO
CREATE PROCEDURE [dbo].[McSmtpsLogSelectErrorDomainEx]
	@beginTime datetime,
	@endTime datetime,
	@domainFrom nvarchar(128),
	@domainTo nvarchar(128),
	@errCode int
AS
	SET NOCOUNT ON
	SELECT sl_time, sl_from, sl_to, sl_errtype, sl_errcode, sl_errmsg FROM dbo.McSmtpsLog
	WHERE sl_time >= @beginTime AND sl_time < @endTime AND sl_errtype <> 0
		AND sl_from_domain = @domainFrom AND sl_to_domain = @domainTo AND sl_errcode = @errCode
	ORDER BY sl_time
GO

IF OBJECT_ID('[dbo].[McPop3LogSelectDailySum]') IS NOT NULL DROP PROCEDURE [dbo].[McPop3LogSelectDailySum]
GO
CREATE PROCEDURE [dbo].[McPop3LogSelectDailySum]
	@beginTime datetime,
	@endTime datetime
AS
	SET NOCOUNT ON
	SELECT sl_btime, sl_errcode, sl_sendbytes, sl_sendcount FROM dbo.McPop3Log WHERE sl_btime >= @beginTime AND sl_btime < @endTime
GO

IF OBJECT_ID('[dbo].[McPop3LogSelectDomainSum]') IS NOT NULL DROP PROCEDURE [dbo].[McPop3LogSelectDomainSum]
GO
CREATE PROCEDURE [dbo].[McPop3LogSelectDomainSum]
	@beginTime datetime,
	@endTime datetime
AS
	SET NOCOUNT ON
	SELECT SUBSTRING(sl_user, CHARINDEX('@', sl_user) + 1, 128) AS sl_domain, sl_errcode, COUNT(*) AS sl_count,
		SUM(sl_sendcount) AS sl_sendcount, SUM(sl_sendbytes) AS sl_sendbytes
	FROM dbo.McPop3Log WHERE sl_btime >= @beginTime AND sl_btime < @endTime
	GROUP BY SUBSTRING(sl_user, CHARINDEX('@', sl_user) + 1, 128), sl_errcode ORDER BY sl_domain, sl_errcode
GO

IF OBJECT_ID('[dbo].[McImapLogSelectDailySum]') IS NOT NULL DROP PROCEDURE [dbo].[McImapLogSelectDailySum]
GO
CREATE PROCEDURE [dbo].[McImapLogSelectDailySum]
	@beginTime datetime,
	@endTime datetime
AS
	SET NOCOUNT ON
	SELECT sl_btime, sl_errcode, sl_sendbytes, sl_sendcount FROM dbo.McImapLog WHERE sl_btime >= @beginTime AND sl_btime < @endTime
GO

IF OBJECT_ID('[dbo].[McImapLogSelectDomainSum]') IS NOT NULL DROP PROCEDURE [dbo].[McImapLogSelectDomainSum]
GO
CREATE PROCEDURE [dbo].[McImapLogSelectDomainSum]
	@beginTime datetime,
	@endTime datetime
AS
	SET NOCOUNT ON
	SELECT SUBSTRING(sl_user, CHARINDEX('@', sl_user) + 1, 128) AS sl_domain, sl_errcode, COUNT(*) AS sl_count,
		SUM(sl_sendcount) AS sl_sendcount, SUM(sl_sendbytes) AS sl_sendbytes
	FROM dbo.McImapLog WHERE sl_btime >= @beginTime AND sl_btime < @endTime
	GROUP BY SUBSTRING(sl_user, CHARINDEX('@', sl_user) + 1, 128), sl_errcode ORDER BY sl_domain, sl_errcode
GO

-- == Mailer (W14): login users, address books, templates, system settings ==
IF OBJECT_ID('[dbo].[LoginUserSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[LoginUserSelectAll]
GO
CREATE PROCEDURE [dbo].[LoginUserSelectAll]
AS
	SET NOCOUNT ON
	SELECT lu_id, lu_name, lu_pwd, lu_type, lu_status, lu_desc FROM dbo.LoginUser ORDER BY lu_name
GO

IF OBJECT_ID('[dbo].[LoginUserSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[LoginUserSelectById]
GO
CREATE PROCEDURE [dbo].[LoginUserSelectById]
	@userId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT lu_id, lu_name, lu_pwd, lu_type, lu_status, lu_desc, LEN(ISNULL(lu_desc, N'')) AS lu_desc_len FROM dbo.LoginUser WHERE lu_id = @userId
GO

IF OBJECT_ID('[dbo].[LoginUserInsert]') IS NOT NULL DROP PROCEDURE [dbo].[LoginUserInsert]
GO
CREATE PROCEDURE [dbo].[LoginUserInsert]
	@userId uniqueidentifier,
	@name nvarchar(60),
	@pwd nvarchar(60),
	@type int,
	@status int,
	@desc nvarchar(250)
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.LoginUser WHERE lu_name = @name)
	BEGIN
		SELECT 0 AS result
		RETURN
	END
	INSERT INTO dbo.LoginUser (lu_id, lu_name, lu_pwd, lu_type, lu_status, lu_desc) VALUES (@userId, @name, @pwd, @type, @status, @desc)
	SELECT 1 AS result
GO

IF OBJECT_ID('[dbo].[LoginUserUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[LoginUserUpdate]
GO
CREATE PROCEDURE [dbo].[LoginUserUpdate]
	@userId uniqueidentifier,
	@name nvarchar(60),
	@pwd nvarchar(60),
	@type int,
	@status int,
	@desc nvarchar(250)
AS
	SET NOCOUNT ON
	UPDATE dbo.LoginUser SET lu_name = @name, lu_pwd = @pwd, lu_type = @type, lu_status = @status, lu_desc = @desc WHERE lu_id = @userId
GO

IF OBJECT_ID('[dbo].[LoginUserDelete]') IS NOT NULL DROP PROCEDURE [dbo].[LoginUserDelete]
GO
CREATE PROCEDURE [dbo].[LoginUserDelete]
	@userId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.LoginUser WHERE lu_id = @userId
GO

IF OBJECT_ID('[dbo].[SmtpConfigSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[SmtpConfigSelectAll]
GO
CREATE PROCEDURE [dbo].[SmtpConfigSelectAll]
AS
	SET NOCOUNT ON
	SELECT s_attr_name, s_attr_value FROM dbo.SmtpConfig ORDER BY s_attr_name
GO

IF OBJECT_ID('[dbo].[SmtpConfigGetValue]') IS NOT NULL DROP PROCEDURE [dbo].[SmtpConfigGetValue]
GO
CREATE PROCEDURE [dbo].[SmtpConfigGetValue]
	@attrName nvarchar(40),
	@attrValue nvarchar(260) OUTPUT
AS
	SET NOCOUNT ON
	SELECT @attrValue = s_attr_value FROM dbo.SmtpConfig WHERE s_attr_name = @attrName
GO

IF OBJECT_ID('[dbo].[SmtpConfigValueUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[SmtpConfigValueUpdate]
GO
CREATE PROCEDURE [dbo].[SmtpConfigValueUpdate]
	@name nvarchar(80),
	@value nvarchar(520)
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.SmtpConfig WHERE s_attr_name = @name)
		UPDATE dbo.SmtpConfig SET s_attr_value = @value WHERE s_attr_name = @name
	ELSE
		INSERT INTO dbo.SmtpConfig (s_attr_name, s_attr_value) VALUES (@name, @value)
GO

IF OBJECT_ID('[dbo].[MaxDomainConnSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[MaxDomainConnSelectAll]
GO
CREATE PROCEDURE [dbo].[MaxDomainConnSelectAll]
AS
	SET NOCOUNT ON
	SELECT m_domain, m_maxconn FROM dbo.MaxDomainConn ORDER BY m_domain
GO

IF OBJECT_ID('[dbo].[MaxDomainConnInsert]') IS NOT NULL DROP PROCEDURE [dbo].[MaxDomainConnInsert]
GO
CREATE PROCEDURE [dbo].[MaxDomainConnInsert]
	@domain nvarchar(64),
	@maxConn int
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.MaxDomainConn WHERE m_domain = @domain)
		UPDATE dbo.MaxDomainConn SET m_maxconn = @maxConn WHERE m_domain = @domain
	ELSE
		INSERT INTO dbo.MaxDomainConn (m_domain, m_maxconn) VALUES (@domain, @maxConn)
GO

IF OBJECT_ID('[dbo].[MaxDomainConnDelete]') IS NOT NULL DROP PROCEDURE [dbo].[MaxDomainConnDelete]
GO
CREATE PROCEDURE [dbo].[MaxDomainConnDelete]
	@domain nvarchar(64)
AS
	SET NOCOUNT ON
	DELETE FROM dbo.MaxDomainConn WHERE m_domain = @domain
GO

IF OBJECT_ID('[dbo].[MaxDomainTimeoutSelectAll]') IS NOT NULL DROP PROCEDURE [dbo].[MaxDomainTimeoutSelectAll]
GO
CREATE PROCEDURE [dbo].[MaxDomainTimeoutSelectAll]
AS
	SET NOCOUNT ON
	SELECT m_domain, m_timeout FROM dbo.MaxDomainTimeout ORDER BY m_domain
GO

IF OBJECT_ID('[dbo].[MaxDomainTimeoutInsert]') IS NOT NULL DROP PROCEDURE [dbo].[MaxDomainTimeoutInsert]
GO
CREATE PROCEDURE [dbo].[MaxDomainTimeoutInsert]
	@domain nvarchar(64),
	@timeout int
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.MaxDomainTimeout WHERE m_domain = @domain)
		UPDATE dbo.MaxDomainTimeout SET m_timeout = @timeout WHERE m_domain = @domain
	ELSE
		INSERT INTO dbo.MaxDomainTimeout (m_domain, m_timeout) VALUES (@domain, @timeout)
GO

IF OBJECT_ID('[dbo].[MaxDomainTimeoutDelete]') IS NOT NULL DROP PROCEDURE [dbo].[MaxDomainTimeoutDelete]
GO
CREATE PROCEDURE [dbo].[MaxDomainTimeoutDelete]
	@domain nvarchar(64)
AS
	SET NOCOUNT ON
	DELETE FROM dbo.MaxDomainTimeout WHERE m_domain = @domain
GO

IF OBJECT_ID('[dbo].[AddrBookSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[AddrBookSelectById]
GO
CREATE PROCEDURE [dbo].[AddrBookSelectById]
	@addrBookId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ab_id, ab_name, ab_desc, ab_ownerid, ab_count, ab_public FROM dbo.AddrBook WHERE ab_id = @addrBookId
GO

IF OBJECT_ID('[dbo].[AddrBookInsert]') IS NOT NULL DROP PROCEDURE [dbo].[AddrBookInsert]
GO
CREATE PROCEDURE [dbo].[AddrBookInsert]
	@addrBookId uniqueidentifier,
	@name nvarchar(60),
	@desc nvarchar(250),
	@ownerId nvarchar(60),
	@count int,
	@abPublic int
AS
	SET NOCOUNT ON
	INSERT INTO dbo.AddrBook (ab_id, ab_name, ab_desc, ab_ownerid, ab_count, ab_public) VALUES (@addrBookId, @name, @desc, @ownerId, @count, @abPublic)
GO

IF OBJECT_ID('[dbo].[AddrBookUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[AddrBookUpdate]
GO
CREATE PROCEDURE [dbo].[AddrBookUpdate]
	@addrBookId uniqueidentifier,
	@name nvarchar(60),
	@desc nvarchar(250),
	@abPublic int
AS
	SET NOCOUNT ON
	UPDATE dbo.AddrBook SET ab_name = @name, ab_desc = @desc, ab_public = @abPublic WHERE ab_id = @addrBookId
GO

IF OBJECT_ID('[dbo].[AddrBookDelete]') IS NOT NULL DROP PROCEDURE [dbo].[AddrBookDelete]
GO
CREATE PROCEDURE [dbo].[AddrBookDelete]
	@addrBookId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.Contact WHERE ab_id = @addrBookId
	DELETE FROM dbo.AddrBook WHERE ab_id = @addrBookId
GO

IF OBJECT_ID('[dbo].[ContactSelectPage]') IS NOT NULL DROP PROCEDURE [dbo].[ContactSelectPage]
GO
CREATE PROCEDURE [dbo].[ContactSelectPage]
	@addrBookId uniqueidentifier,
	@page int,
	@pageSize int,
	@subQuery nvarchar(255)
AS
	SET NOCOUNT ON
	DECLARE @where nvarchar(400)
	SET @where = @subQuery + ' ab_id = ''' + CAST(@addrBookId AS nvarchar(36)) + ''''
	EXEC ('SELECT COUNT(*) FROM dbo.Contact WHERE ' + @where)
	EXEC ('SELECT TOP ' + CAST(@pageSize AS nvarchar(10)) + ' * FROM dbo.Contact WHERE ' + @where + ' AND c_id NOT IN (SELECT TOP '
		+ CAST(@page * @pageSize AS nvarchar(10)) + ' c_id FROM dbo.Contact WHERE ' + @where + ' ORDER BY c_id) ORDER BY c_id')
GO

IF OBJECT_ID('[dbo].[ContactSelectById]') IS NOT NULL DROP PROCEDURE [dbo].[ContactSelectById]
GO
CREATE PROCEDURE [dbo].[ContactSelectById]
	@cid int
AS
	SET NOCOUNT ON
	SELECT * FROM dbo.Contact WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[ContactSelectByAbId]') IS NOT NULL DROP PROCEDURE [dbo].[ContactSelectByAbId]
GO
CREATE PROCEDURE [dbo].[ContactSelectByAbId]
	@abId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT c_id, c_name, c_email, c_subscribe FROM dbo.Contact WHERE ab_id = @abId ORDER BY c_id
GO

IF OBJECT_ID('[dbo].[ContactInsert]') IS NOT NULL DROP PROCEDURE [dbo].[ContactInsert]
GO
CREATE PROCEDURE [dbo].[ContactInsert]
	@addrBookId uniqueidentifier,
	@name nvarchar(128),
	@email nvarchar(128),
	@subscribe int,
	@usrcol01 nvarchar(100),
	@usrcol02 nvarchar(100),
	@usrcol03 nvarchar(100),
	@usrcol04 nvarchar(100),
	@usrcol05 nvarchar(100)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.Contact (ab_id, c_name, c_email, c_subscribe, c_usrcol01, c_usrcol02, c_usrcol03, c_usrcol04, c_usrcol05)
		VALUES (@addrBookId, @name, @email, @subscribe, @usrcol01, @usrcol02, @usrcol03, @usrcol04, @usrcol05)
	UPDATE dbo.AddrBook SET ab_count = (SELECT COUNT(*) FROM dbo.Contact WHERE ab_id = @addrBookId) WHERE ab_id = @addrBookId
GO

IF OBJECT_ID('[dbo].[ContactUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[ContactUpdate]
GO
CREATE PROCEDURE [dbo].[ContactUpdate]
	@cid int,
	@name nvarchar(128),
	@email nvarchar(128),
	@subscribe int,
	@usrcol01 nvarchar(100),
	@usrcol02 nvarchar(100),
	@usrcol03 nvarchar(100),
	@usrcol04 nvarchar(100),
	@usrcol05 nvarchar(100)
AS
	SET NOCOUNT ON
	UPDATE dbo.Contact SET c_name = @name, c_email = @email, c_subscribe = @subscribe, c_usrcol01 = @usrcol01, c_usrcol02 = @usrcol02,
		c_usrcol03 = @usrcol03, c_usrcol04 = @usrcol04, c_usrcol05 = @usrcol05 WHERE c_id = @cid
GO

IF OBJECT_ID('[dbo].[ContactUpdateByEmail]') IS NOT NULL DROP PROCEDURE [dbo].[ContactUpdateByEmail]
GO
CREATE PROCEDURE [dbo].[ContactUpdateByEmail]
	@addrBookId uniqueidentifier,
	@name nvarchar(128),
	@email nvarchar(128),
	@subscribe int,
	@usrcol01 nvarchar(100),
	@usrcol02 nvarchar(100),
	@usrcol03 nvarchar(100),
	@usrcol04 nvarchar(100),
	@usrcol05 nvarchar(100)
AS
	SET NOCOUNT ON
	UPDATE dbo.Contact SET c_name = @name, c_subscribe = @subscribe, c_usrcol01 = @usrcol01, c_usrcol02 = @usrcol02,
		c_usrcol03 = @usrcol03, c_usrcol04 = @usrcol04, c_usrcol05 = @usrcol05 WHERE ab_id = @addrBookId AND c_email = @email
GO

IF OBJECT_ID('[dbo].[ContactDelete]') IS NOT NULL DROP PROCEDURE [dbo].[ContactDelete]
GO
CREATE PROCEDURE [dbo].[ContactDelete]
	@abId uniqueidentifier,
	@cid int
AS
	SET NOCOUNT ON
	DELETE FROM dbo.Contact WHERE ab_id = @abId AND c_id = @cid
	UPDATE dbo.AddrBook SET ab_count = (SELECT COUNT(*) FROM dbo.Contact WHERE ab_id = @abId) WHERE ab_id = @abId
GO

IF OBJECT_ID('[dbo].[TemplateInsert]') IS NOT NULL DROP PROCEDURE [dbo].[TemplateInsert]
GO
CREATE PROCEDURE [dbo].[TemplateInsert]
	@templateId uniqueidentifier,
	@name nvarchar(120),
	@content ntext,
	@ownerId nvarchar(60),
	@tpPublic int
AS
	SET NOCOUNT ON
	INSERT INTO dbo.Template (tp_id, tp_name, tp_content, tp_ownerid, tp_public) VALUES (@templateId, @name, @content, @ownerId, @tpPublic)
GO

IF OBJECT_ID('[dbo].[TemplateUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[TemplateUpdate]
GO
CREATE PROCEDURE [dbo].[TemplateUpdate]
	@templateId uniqueidentifier,
	@name nvarchar(120),
	@content ntext,
	@tpPublic int
AS
	SET NOCOUNT ON
	UPDATE dbo.Template SET tp_name = @name, tp_content = @content, tp_public = @tpPublic WHERE tp_id = @templateId
GO

IF OBJECT_ID('[dbo].[TemplateDelete]') IS NOT NULL DROP PROCEDURE [dbo].[TemplateDelete]
GO
CREATE PROCEDURE [dbo].[TemplateDelete]
	@templateId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.Template WHERE tp_id = @templateId
GO

IF OBJECT_ID('[dbo].[GlobalConfigUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[GlobalConfigUpdate]
GO
CREATE PROCEDURE [dbo].[GlobalConfigUpdate]
	@attrName nvarchar(40),
	@attrValue nvarchar(260)
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.GlobalConfig WHERE gc_attrname = @attrName)
		UPDATE dbo.GlobalConfig SET gc_attrvalue = @attrValue WHERE gc_attrname = @attrName
	ELSE
		INSERT INTO dbo.GlobalConfig (gc_attrname, gc_attrvalue) VALUES (@attrName, @attrValue)
GO

IF OBJECT_ID('[dbo].[DkimOptionUpdate]') IS NOT NULL DROP PROCEDURE [dbo].[DkimOptionUpdate]
GO
CREATE PROCEDURE [dbo].[DkimOptionUpdate]
	@dkId uniqueidentifier,
	@selector nvarchar(100),
	@privateKey ntext,
	@publicKey ntext
AS
	SET NOCOUNT ON
	UPDATE dbo.DkimOption SET dk_selector = @selector, dk_privatekey = @privateKey, dk_publickey = @publicKey WHERE dk_id = @dkId
GO

IF OBJECT_ID('[dbo].[DkimOptionDelete]') IS NOT NULL DROP PROCEDURE [dbo].[DkimOptionDelete]
GO
CREATE PROCEDURE [dbo].[DkimOptionDelete]
	@dkId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.DkimOption WHERE dk_id = @dkId
GO

-- == About ==
IF OBJECT_ID('[dbo].[McDomainUserCount]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserCount]
GO
CREATE PROCEDURE [dbo].[McDomainUserCount]
AS
	SET NOCOUNT ON
	SELECT COUNT(*) FROM dbo.McDomainUser
GO
