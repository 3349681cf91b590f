-- Stored procedures of the mail server's database, one batch each (split at GO).
-- Each area keeps its procedures under its own heading.

-- == System ==
CREATE PROCEDURE [dbo].[McGlobalConfigGetValue]
	@AttrName nvarchar(40),
	@AttrValue nvarchar(260) OUTPUT
AS
	SET NOCOUNT ON
	SELECT @AttrValue = gc_attrvalue FROM dbo.McGlobalConfig WHERE gc_attrname = @AttrName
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

CREATE PROCEDURE [dbo].[McFileGroupSelectAll]
AS
	SET NOCOUNT ON
	SELECT fg_id, fg_type, fg_name, fg_path, fg_weight FROM dbo.McFileGroup ORDER BY fg_type, fg_name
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

CREATE PROCEDURE [dbo].[McFileGroupDelete]
	@fgId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McFileGroup WHERE fg_id = @fgId
GO

-- == Domain ==
CREATE PROCEDURE [dbo].[McDomainSelectAll]
AS
	SET NOCOUNT ON
	SELECT dm_id, dm_name, dm_desc, dm_default, dm_maxuser, dm_maxmbox, dm_maxfbox FROM dbo.McDomain ORDER BY dm_name
GO

-- A new domain comes with its built-in access groups (Mcsp.AccessGroupType): the domain
-- administrators (2), the domain users every new user joins (3) and the folder owner (5).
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

-- An account or second account id of the domain, compared without regard to case.
CREATE PROCEDURE [dbo].[McDomainUserExistAccount]
	@dmId uniqueidentifier,
	@userId nvarchar(64)
AS
	SET NOCOUNT ON
	SELECT COUNT(*) FROM dbo.McDomainUser WHERE dm_id = @dmId AND (LOWER(du_userId) = LOWER(@userId) OR LOWER(du_2ndUserId) = LOWER(@userId))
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

CREATE PROCEDURE [dbo].[McDomainUserSelectAll]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT du_id, dm_id, du_userId, du_name, du_pwd, du_status, du_forward, du_forwardList, du_permitMboxSize, du_usedMboxSize, du_SpamOption, du_permitProtocol, du_permitFboxSize, du_maxMsgSize, du_desc, du_pwdSetDate, du_etcflag, du_2ndUserId, du_pwdLen, du_pwdCategory, du_pwdAccountDup FROM dbo.McDomainUser WHERE dm_id = @dmId ORDER BY du_userId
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

CREATE PROCEDURE [dbo].[McRsMailboxSelectByUser]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT r.resourceId, r.accessFlag, m.mb_id, m.mb_ownerId, m.mb_name, m.mb_desc, m.mb_type, m.mb_order, m.mb_usedSize
		FROM dbo.McResourceDomainUser r INNER JOIN dbo.McRsMailbox m ON r.resourceId = m.mb_id
		WHERE r.du_id = @duId ORDER BY m.mb_order, m.mb_name
GO

CREATE PROCEDURE [dbo].[McRsAddressBookInsert]
	@ownerId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256),
	@abType int
AS
	SET NOCOUNT ON
	DECLARE @abId uniqueidentifier
	SET @abId = NEWID()
	INSERT INTO dbo.McRsAddressBook (ab_id, ab_ownerId, ab_name, ab_desc, ab_type) VALUES (@abId, @ownerId, @name, @desc, @abType)
	SELECT @abId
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

CREATE PROCEDURE [dbo].[McRsCalendarInsert]
	@ownerId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256),
	@cType int
AS
	SET NOCOUNT ON
	DECLARE @cId uniqueidentifier
	SET @cId = NEWID()
	INSERT INTO dbo.McRsCalendar (c_id, c_owner_id, c_name, c_desc, c_type) VALUES (@cId, @ownerId, @name, @desc, @cType)
	SELECT @cId
GO

CREATE PROCEDURE [dbo].[McResourceDomainUserInsert]
	@duId uniqueidentifier,
	@resourceId uniqueidentifier,
	@accessFlag int
AS
	SET NOCOUNT ON
	-- The forms that grant access save every listed user again: a user granted already gets the new flags.
	IF EXISTS (SELECT * FROM dbo.McResourceDomainUser WHERE du_id = @duId AND resourceId = @resourceId)
		UPDATE dbo.McResourceDomainUser SET accessFlag = @accessFlag WHERE du_id = @duId AND resourceId = @resourceId
	ELSE
	INSERT INTO dbo.McResourceDomainUser (du_id, resourceId, accessFlag) VALUES (@duId, @resourceId, @accessFlag)
GO

-- == AccessGroup ==
CREATE PROCEDURE [dbo].[McAccessGroupSelectByDomain]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ag_id, dm_id, ag_name, ag_desc, ag_type FROM dbo.McAccessGroup WHERE dm_id = @dmId ORDER BY ag_type, ag_name
GO

CREATE PROCEDURE [dbo].[McAccessGroupUserInsert]
	@agId uniqueidentifier,
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McAccessGroupUser (ag_id, du_id) VALUES (@agId, @duId)
GO

CREATE PROCEDURE [dbo].[McAccessGroupSelectByUser]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT g.ag_id, g.dm_id, g.ag_name, g.ag_desc, g.ag_type FROM dbo.McAccessGroup g INNER JOIN dbo.McAccessGroupUser gu ON g.ag_id = gu.ag_id
		WHERE gu.du_id = @duId ORDER BY g.ag_type, g.ag_name
GO

-- == SysAdmin ==
CREATE PROCEDURE [dbo].[McSystemAdminSelectById]
	@saId nvarchar(64)
AS
	SET NOCOUNT ON
	SELECT sa_id, sa_pwd, sa_name, sa_lastlogon FROM dbo.McSystemAdmin WHERE sa_id = @saId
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
CREATE PROCEDURE [dbo].[McSmtpRSelectAll]
AS
	SET NOCOUNT ON
	SELECT sr_id, sr_name, sr_status FROM dbo.McSmtpR ORDER BY sr_name
GO

CREATE PROCEDURE [dbo].[McSmtpSSelectAll]
AS
	SET NOCOUNT ON
	SELECT ss_id, ss_name, ss_status FROM dbo.McSmtpS ORDER BY ss_name
GO

CREATE PROCEDURE [dbo].[McPop3SelectAll]
AS
	SET NOCOUNT ON
	SELECT p3_id, p3_name, p3_status FROM dbo.McPop3 ORDER BY p3_name
GO

CREATE PROCEDURE [dbo].[McImapSelectAll]
AS
	SET NOCOUNT ON
	SELECT im_id, im_name, im_status FROM dbo.McImap ORDER BY im_name
GO

-- == Mailer ==
CREATE PROCEDURE [dbo].[LoginUserSelectByName]
	@name nvarchar(60)
AS
	SET NOCOUNT ON
	SELECT lu_id, lu_name, lu_pwd, lu_type, lu_status, lu_desc FROM dbo.LoginUser WHERE lu_name = @name
GO

CREATE PROCEDURE [dbo].[CampaignTreeSelectAll]
AS
	SET NOCOUNT ON
	SELECT c_id, ct_parent, ct_name, ct_type FROM dbo.CampaignTree ORDER BY ct_name
GO

CREATE PROCEDURE [dbo].[CampaignSelectById]
	@campaignId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT c_id, c_no, c_type, c_name, c_name_desc, c_createtime, c_space_used FROM dbo.Campaign WHERE c_id = @campaignId
GO

CREATE PROCEDURE [dbo].[CampaignTreeSelectById]
	@cid uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT c_id, ct_parent, ct_name, ct_type FROM dbo.CampaignTree WHERE c_id = @cid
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

-- A campaign's node and the campaign itself carry one name.
CREATE PROCEDURE [dbo].[CampaignTreeNameUpdate]
	@cid uniqueidentifier,
	@name nvarchar(100)
AS
	SET NOCOUNT ON
	UPDATE dbo.CampaignTree SET ct_name = @name WHERE c_id = @cid
	UPDATE dbo.Campaign SET c_name = @name WHERE c_id = @cid
GO

-- One node; the caller removes the children first.
CREATE PROCEDURE [dbo].[CampaignTreeDelete]
	@cid uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.CampaignTarget WHERE c_id = @cid
	DELETE FROM dbo.SendOption WHERE c_id = @cid
	DELETE FROM dbo.Campaign WHERE c_id = @cid
	DELETE FROM dbo.CampaignTree WHERE c_id = @cid
GO

-- A new campaign of a type (1 send, 2 relay, 3 secure mail) under a folder, numbered after the
-- last; its message and recipients are copied from copyCampaignId where one is given.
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

-- The campaign's own tables, named with its number: its sends, their errors, link clicks and queue.
CREATE PROCEDURE [dbo].[CreateSendLogTable]
	@cno int
AS
	SET NOCOUNT ON
	DECLARE @n nvarchar(10)
	SET @n = CAST(@cno AS nvarchar(10))
	EXEC (N'CREATE TABLE dbo.SendLog_' + @n + N' (sl_msgid uniqueidentifier NOT NULL PRIMARY KEY, sl_to nvarchar(256) NOT NULL, sl_to_domain nvarchar(128) NOT NULL, sl_time datetime NOT NULL, sl_errtype int NOT NULL DEFAULT (0), sl_errcode int NOT NULL DEFAULT (0), sl_read int NOT NULL DEFAULT (0), sl_read_time datetime NULL)')
	EXEC (N'CREATE TABLE dbo.SendLogDetail_' + @n + N' (sl_msgid uniqueidentifier NOT NULL, sld_errtype int NOT NULL, sld_errcode int NOT NULL, sld_errmsg nvarchar(512) NULL)')
	EXEC (N'CREATE TABLE dbo.LinkClickLog_' + @n + N' (sl_msgid uniqueidentifier NOT NULL, cl_id uniqueidentifier NOT NULL, cl_clicktime datetime NOT NULL)')
	EXEC (N'CREATE TABLE dbo.SendQueue_' + @n + N' (sq_msgid uniqueidentifier NOT NULL PRIMARY KEY, sq_flag int NOT NULL DEFAULT (0), sq_size int NOT NULL DEFAULT (0))')
GO

CREATE PROCEDURE [dbo].[CampaignTargetSelectById]
	@cid uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT * FROM dbo.CampaignTarget WHERE c_id = @cid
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

-- The campaign screens (W12): lists, properties, send options, recipients, message, links, attachments.
CREATE PROCEDURE [dbo].[CampaignSelectByType2]
	@type int
AS
	SET NOCOUNT ON
	SELECT c.c_id, c.c_no, c.c_type, c.c_name, c.c_name_desc, c.c_createtime, c.c_space_used, ISNULL(o.so_status, 0) AS so_status
	FROM dbo.Campaign c LEFT JOIN dbo.SendOption o ON o.c_id = c.c_id WHERE c.c_type = @type ORDER BY c.c_no
GO

-- The campaigns (send and secure mail) directly under a folder.
CREATE PROCEDURE [dbo].[CampaignSelectByFolder]
	@folderId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT c.c_id, c.c_no, c.c_type, c.c_name, c.c_name_desc, c.c_createtime, c.c_space_used, ISNULL(o.so_status, 0) AS so_status
	FROM dbo.Campaign c INNER JOIN dbo.CampaignTree t ON t.c_id = c.c_id LEFT JOIN dbo.SendOption o ON o.c_id = c.c_id
	WHERE t.ct_parent = @folderId ORDER BY c.c_no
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

CREATE PROCEDURE [dbo].[CampaignUpdateSpaceUsed]
	@cno int,
	@spaceUsed bigint
AS
	SET NOCOUNT ON
	UPDATE dbo.Campaign SET c_space_used = @spaceUsed WHERE c_no = @cno
GO

CREATE PROCEDURE [dbo].[SendOptionSelectById]
	@cid uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT * FROM dbo.SendOption WHERE c_id = @cid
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

CREATE PROCEDURE [dbo].[SendOptionUpdateStatus]
	@cid uniqueidentifier,
	@status int
AS
	SET NOCOUNT ON
	UPDATE dbo.SendOption SET so_status = @status WHERE c_id = @cid
GO

CREATE PROCEDURE [dbo].[SendOptionUpdateSchedule]
	@cid uniqueidentifier,
	@schedule datetime
AS
	SET NOCOUNT ON
	UPDATE dbo.SendOption SET so_schedule = @schedule WHERE c_id = @cid
GO

CREATE PROCEDURE [dbo].[SendOptionUpdateSetFlag]
	@cid uniqueidentifier,
	@flag int
AS
	SET NOCOUNT ON
	UPDATE dbo.SendOption SET so_flag = so_flag | @flag WHERE c_id = @cid
GO

CREATE PROCEDURE [dbo].[SendOptionUpdateUnSetFlag]
	@cid uniqueidentifier,
	@flag int
AS
	SET NOCOUNT ON
	UPDATE dbo.SendOption SET so_flag = so_flag & ~@flag WHERE c_id = @cid
GO

CREATE PROCEDURE [dbo].[SendOptionUpdateDkim]
	@cid uniqueidentifier,
	@dkimId uniqueidentifier
AS
	SET NOCOUNT ON
	UPDATE dbo.SendOption SET dk_id = CASE WHEN @dkimId = '00000000-0000-0000-0000-000000000000' THEN NULL ELSE @dkimId END WHERE c_id = @cid
GO

CREATE PROCEDURE [dbo].[CampaignTargetDataSourceUpdate]
	@cid uniqueidentifier,
	@connStr nvarchar(200),
	@query ntext
AS
	SET NOCOUNT ON
	UPDATE dbo.CampaignTarget SET ct_connstr = @connStr, ct_query = @query WHERE c_id = @cid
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

CREATE PROCEDURE [dbo].[CampaignTargetUpdateTestToAddr]
	@cid uniqueidentifier,
	@testToAddr nvarchar(128)
AS
	SET NOCOUNT ON
	UPDATE dbo.CampaignTarget SET ct_test_toaddr = @testToAddr WHERE c_id = @cid
GO

CREATE PROCEDURE [dbo].[CampaignTargetFinalHtmlBodyUpdate]
	@cid uniqueidentifier,
	@finalHtmlBody ntext
AS
	SET NOCOUNT ON
	UPDATE dbo.CampaignTarget SET ct_final_htmlbody = @finalHtmlBody WHERE c_id = @cid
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

CREATE PROCEDURE [dbo].[CampaignTestLogSelectById]
	@cid uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT c_id, tl_time, tl_to, tl_errtype, tl_errcode, tl_errmsg FROM dbo.CampaignTestLog WHERE c_id = @cid ORDER BY tl_time
GO

CREATE PROCEDURE [dbo].[CampaignTestLogDelete]
	@cid uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.CampaignTestLog WHERE c_id = @cid
GO

CREATE PROCEDURE [dbo].[EventLogSelectById]
	@campaignId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT el_id, c_id, el_time, el_type, el_msg FROM dbo.EventLog WHERE c_id = @campaignId ORDER BY el_time DESC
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

CREATE PROCEDURE [dbo].[CampaignLinkUpdate]
	@clid uniqueidentifier,
	@name nvarchar(500),
	@desturl nvarchar(1500)
AS
	SET NOCOUNT ON
	UPDATE dbo.CampaignLink SET cl_name = @name, cl_desturl = @desturl WHERE cl_id = @clid
GO

CREATE PROCEDURE [dbo].[CampaignLinkSelectByCid]
	@cid uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT cl_id, c_id, cl_name, cl_desturl FROM dbo.CampaignLink WHERE c_id = @cid ORDER BY cl_name
GO

CREATE PROCEDURE [dbo].[CampaignLinkSelectById]
	@clid uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT cl_id, c_id, cl_name, cl_desturl FROM dbo.CampaignLink WHERE cl_id = @clid
GO

-- A new attachment with an empty body; @pointer comes back for UPDATETEXT to write it.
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

CREATE PROCEDURE [dbo].[CampaignAttachDelete]
	@caid uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.CampaignAttach WHERE ca_id = @caid
GO

CREATE PROCEDURE [dbo].[CampaignAttachSelectById]
	@cid uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ca_id, c_id, ca_filename, ca_filesize FROM dbo.CampaignAttach WHERE c_id = @cid ORDER BY ca_filename
GO

-- Sends of a campaign by error type and whether they were read, between two dates (NULL: open).
CREATE PROCEDURE [dbo].[SendLogSelectSummary]
	@cno int,
	@beginDate datetime,
	@endDate datetime
AS
	SET NOCOUNT ON
	DECLARE @sql nvarchar(1000)
	SET @sql = N'SELECT sl_errtype, CAST(CASE WHEN sl_read <> 0 THEN 1 ELSE 0 END AS bit) AS sl_read, COUNT(*) AS sl_count FROM dbo.SendLog_'
		+ CAST(@cno AS nvarchar(10)) + N' WHERE (@b IS NULL OR sl_time >= @b) AND (@e IS NULL OR sl_time < @e)'
		+ N' GROUP BY sl_errtype, CASE WHEN sl_read <> 0 THEN 1 ELSE 0 END'
	EXEC sp_executesql @sql, N'@b datetime, @e datetime', @b = @beginDate, @e = @endDate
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

-- Sends refused by the recipient's server (SMTP errors), with the server's answer.
CREATE PROCEDURE [dbo].[SendLogSelectSmtpRcptError]
	@cno int
AS
	SET NOCOUNT ON
	DECLARE @n nvarchar(10)
	SET @n = CAST(@cno AS nvarchar(10))
	EXEC (N'SELECT l.sl_msgid, l.sl_to, d.sld_errcode, d.sld_errmsg FROM dbo.SendLog_' + @n + N' l INNER JOIN dbo.SendLogDetail_' + @n
		+ N' d ON d.sl_msgid = l.sl_msgid WHERE d.sld_errtype = 3')
GO

CREATE PROCEDURE [dbo].[SendQueueLength]
	@cno int
AS
	SET NOCOUNT ON
	EXEC (N'SELECT COUNT(*) AS sq_size FROM dbo.SendQueue_' + CAST(@cno AS nvarchar(10)))
GO

CREATE PROCEDURE [dbo].[SendQueueDeleteAll]
	@cno int
AS
	SET NOCOUNT ON
	EXEC (N'DELETE FROM dbo.SendQueue_' + CAST(@cno AS nvarchar(10)))
GO

-- The campaign's send log: its sends, their errors and link clicks.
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

CREATE PROCEDURE [dbo].[GlobalConfigGetValue]
	@attrName nvarchar(40),
	@attrValue nvarchar(260) OUTPUT
AS
	SET NOCOUNT ON
	SELECT @attrValue = gc_attrvalue FROM dbo.GlobalConfig WHERE gc_attrname = @attrName
GO

CREATE PROCEDURE [dbo].[CommandQueueInsert]
	@cmdName nvarchar(40),
	@cmdParam1 nvarchar(200),
	@cmdParam2 nvarchar(200)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.CommandQueue (cq_command, cq_param1, cq_param2) VALUES (@cmdName, @cmdParam1, @cmdParam2)
GO

CREATE PROCEDURE [dbo].[DkimOptionSelectAll]
AS
	SET NOCOUNT ON
	SELECT dk_id, dk_domain, dk_selector, dk_privatekey, dk_publickey FROM dbo.DkimOption ORDER BY dk_domain, dk_selector
GO

CREATE PROCEDURE [dbo].[AddrBookSelectAll]
AS
	SET NOCOUNT ON
	SELECT ab_id, ab_name, ab_desc, ab_ownerid, ab_count, ab_public FROM dbo.AddrBook ORDER BY ab_name
GO

-- The login user's address books and the public ones.
CREATE PROCEDURE [dbo].[AddrBookSelectByOwnerId]
	@ownerId nvarchar(60)
AS
	SET NOCOUNT ON
	SELECT ab_id, ab_name, ab_desc, ab_ownerid, ab_count, ab_public FROM dbo.AddrBook WHERE ab_ownerid = @ownerId OR ab_public <> 0 ORDER BY ab_name
GO

-- The address refuses the Mailer's mail from now on.
CREATE PROCEDURE [dbo].[ContactSubscribeUpdateByEmail]
	@abId uniqueidentifier,
	@email nvarchar(128)
AS
	SET NOCOUNT ON
	UPDATE dbo.Contact SET c_subscribe = 0 WHERE ab_id = @abId AND c_email = @email
GO

CREATE PROCEDURE [dbo].[TemplateSelectAll]
AS
	SET NOCOUNT ON
	SELECT tp_id, tp_name, tp_content, tp_ownerid, tp_public FROM dbo.Template ORDER BY tp_name
GO

CREATE PROCEDURE [dbo].[TemplateSelectByOwnerId]
	@ownerId nvarchar(60)
AS
	SET NOCOUNT ON
	SELECT tp_id, tp_name, tp_content, tp_ownerid, tp_public FROM dbo.Template WHERE tp_ownerid = @ownerId OR tp_public <> 0 ORDER BY tp_name
GO

CREATE PROCEDURE [dbo].[TemplateSelectById]
	@templateId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT tp_id, tp_name, tp_content, tp_ownerid, tp_public FROM dbo.Template WHERE tp_id = @templateId
GO

-- == DomainAdmin ==
CREATE PROCEDURE [dbo].[McDomainSelectById]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT dm_id, dm_name, dm_desc, dm_default, dm_maxuser, dm_maxmbox, dm_maxfbox FROM dbo.McDomain WHERE dm_id = @dmId
GO

CREATE PROCEDURE [dbo].[McDomainSelectByUser]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT d.dm_id, d.dm_name, d.dm_desc, d.dm_default, d.dm_maxuser, d.dm_maxmbox, d.dm_maxfbox FROM dbo.McDomain d INNER JOIN dbo.McDomainUser u ON u.dm_id = d.dm_id
		WHERE u.du_id = @duId
GO

CREATE PROCEDURE [dbo].[McDomainUserSelectById]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT du_id, dm_id, du_userId, du_name, du_pwd, du_status, du_forward, du_forwardList, du_permitMboxSize, du_usedMboxSize, du_SpamOption, du_permitProtocol, du_permitFboxSize, du_maxMsgSize, du_desc, du_pwdSetDate, du_etcflag, du_2ndUserId, du_pwdLen, du_pwdCategory, du_pwdAccountDup, du_otpSecret, du_imapclient, du_permitSentDaily, du_useSignature, du_textSignature, du_htmlSignature FROM dbo.McDomainUser
		WHERE du_id = @duId
GO

-- == Calendar ==
CREATE PROCEDURE [dbo].[McRsCalendarSelectById]
	@id uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT c_id, c_owner_id, c_name, c_desc, c_type, c_order FROM dbo.McRsCalendar WHERE c_id = @id
GO

-- The user's own calendars (full access) and the calendars shared with the user (the user's
-- McResourceDomainUser access).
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

-- The stored items of a calendar that overlap [beginDate, endDate).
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

CREATE PROCEDURE [dbo].[McRsOrganizationSelectById]
	@orId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT or_id, or_owner_id, or_name, or_desc FROM dbo.McRsOrganization WHERE or_id = @orId
GO

CREATE PROCEDURE [dbo].[McOrganizationSelectByOrId2]
	@orId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT o.orz_id, o.or_id, o.orz_parent, o.orz_type, o.orz_name, o.orz_member_id, o.ort_id, o.orz_vieworder, t.ort_name, t.ort_vieworder, u.du_userId
		FROM dbo.McOrganization o LEFT JOIN dbo.McOrgzTitle t ON o.ort_id = t.ort_id LEFT JOIN dbo.McDomainUser u ON o.orz_member_id = u.du_id
		WHERE o.or_id = @orId
GO

CREATE PROCEDURE [dbo].[McOrgzTitleInsert]
	@orId uniqueidentifier,
	@name nvarchar(64),
	@viewOrder int
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McOrgzTitle (ort_id, or_id, ort_name, ort_vieworder) VALUES (NEWID(), @orId, @name, @viewOrder)
GO

CREATE PROCEDURE [dbo].[McOrgzTitleSelectByOrId]
	@orId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ort_id, or_id, ort_name, ort_vieworder FROM dbo.McOrgzTitle WHERE or_id = @orId ORDER BY ort_vieworder DESC, ort_name
GO

-- A team (orz_type 1) of a chart, under @ParentId (Guid.Empty at the top); its id comes back in @OrzId.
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

-- A NULL view order keeps the team's own.
CREATE PROCEDURE [dbo].[UsOrgzUpdatePart]
	@OrzId uniqueidentifier,
	@PartName nvarchar(128),
	@ViewOrder int
AS
	SET NOCOUNT ON
	UPDATE dbo.McOrganization SET orz_name = @PartName, orz_vieworder = ISNULL(@ViewOrder, orz_vieworder) WHERE orz_id = @OrzId
GO

-- A domain user (@MemberId) as a member (orz_type 2) of the team @ParentId; a NULL title is none.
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

CREATE PROCEDURE [dbo].[UsOrgzUpdateMember]
	@OrzId uniqueidentifier,
	@MemberName nvarchar(128),
	@TitleId uniqueidentifier
AS
	SET NOCOUNT ON
	UPDATE dbo.McOrganization SET orz_name = @MemberName, ort_id = @TitleId WHERE orz_id = @OrzId
GO

-- An item with everything under it; an item that is gone already is no error.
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
CREATE PROCEDURE [dbo].[McRsOrganizationUpdate]
	@orId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256)
AS
	SET NOCOUNT ON
	UPDATE dbo.McRsOrganization SET or_name = @name, or_desc = @desc WHERE or_id = @orId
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

CREATE PROCEDURE [dbo].[McOrganizationSelectById]
	@orzId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT orz_id, or_id, orz_parent, orz_type, orz_name, orz_member_id, ort_id, orz_vieworder, orz_extmailaddr, orz_referer
		FROM dbo.McOrganization WHERE orz_id = @orzId
GO

CREATE PROCEDURE [dbo].[McOrganizationSelectById2]
	@orzId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT o.orz_id, o.or_id, o.orz_parent, o.orz_type, o.orz_name, o.orz_member_id, o.ort_id, o.orz_vieworder, o.orz_extmailaddr, t.ort_name
		FROM dbo.McOrganization o LEFT JOIN dbo.McOrgzTitle t ON o.ort_id = t.ort_id WHERE o.orz_id = @orzId
GO

-- A team (@type 1, @memberId Guid.Empty) or a member (2) under @parentId.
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

-- A NULL keeps the name or the parent.
CREATE PROCEDURE [dbo].[McOrganizationUpdate]
	@orzId uniqueidentifier,
	@name nvarchar(128),
	@parentId uniqueidentifier
AS
	SET NOCOUNT ON
	UPDATE dbo.McOrganization SET orz_name = ISNULL(@name, orz_name), orz_parent = ISNULL(@parentId, orz_parent) WHERE orz_id = @orzId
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

-- A team's name and view order, or an outside member's name, address and title: what is not given stays.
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

CREATE PROCEDURE [dbo].[McOrganizationUpdateReferer]
	@orzId uniqueidentifier,
	@referer nvarchar(512)
AS
	SET NOCOUNT ON
	UPDATE dbo.McOrganization SET orz_referer = @referer WHERE orz_id = @orzId
GO

CREATE PROCEDURE [dbo].[McOrganizationDelete]
	@orzId uniqueidentifier
AS
	SET NOCOUNT ON
	EXEC dbo.UsOrgzDeleteItem @orzId
GO

CREATE PROCEDURE [dbo].[McOrgzTitleUpdate]
	@ortId uniqueidentifier,
	@name nvarchar(64),
	@viewOrder int
AS
	SET NOCOUNT ON
	UPDATE dbo.McOrgzTitle SET ort_name = @name, ort_vieworder = @viewOrder WHERE ort_id = @ortId
GO

CREATE PROCEDURE [dbo].[McOrgzTitleDelete]
	@ortId uniqueidentifier
AS
	SET NOCOUNT ON
	UPDATE dbo.McOrganization SET ort_id = NULL WHERE ort_id = @ortId
	DELETE FROM dbo.McOrgzTitle WHERE ort_id = @ortId
GO

-- ag_type 7: the group of a chart's team.
CREATE PROCEDURE [dbo].[McAccessGroupInsertByOrgz]
	@dmId uniqueidentifier,
	@orzId uniqueidentifier,
	@name nvarchar(64),
	@desc nvarchar(256)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McAccessGroup (ag_id, dm_id, ag_name, ag_desc, ag_type) VALUES (@orzId, @dmId, @name, @desc, 7)
GO

CREATE PROCEDURE [dbo].[McUserFilterSelectByUser]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT uf_id, du_id, uf_sequence, uf_name, uf_apply, uf_type, uf_field, uf_keyword, uf_operator, uf_action, uf_actionparam
		FROM dbo.McUserFilter WHERE du_id = @duId ORDER BY uf_sequence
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
CREATE PROCEDURE [dbo].[McMailboxFolderSelectById]
	@mdId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT md_id, mb_id, md_name, md_parent FROM dbo.McMailboxFolder WHERE md_id = @mdId
GO

CREATE PROCEDURE [dbo].[McMailboxFolderSelectByMbId]
	@mbId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT md_id, mb_id, md_name, md_parent FROM dbo.McMailboxFolder WHERE mb_id = @mbId ORDER BY md_name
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

CREATE PROCEDURE [dbo].[McMailboxMsgSelectById]
	@mmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT mm_id, mb_id, md_id, fg_id, mm_subject, mm_fromName, mm_fromAddr, mm_sentTo, mm_rsTime, mm_size, mm_newFlag, mm_actionFlag, mm_attach
		FROM dbo.McMailboxMsg WHERE mm_id = @mmId
GO

CREATE PROCEDURE [dbo].[McMailboxMsgDeleteEx]
	@mmId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McMailboxMsg WHERE mm_id = @mmId
GO

-- == Filebox ==
CREATE PROCEDURE [dbo].[McFileboxFileSelectById]
	@flId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT fl_id, fb_id, fg_id, fl_name, fl_creatorName, fl_createTime FROM dbo.McFileBoxFile WHERE fl_id = @flId
GO

CREATE PROCEDURE [dbo].[McFileboxFileDelete]
	@flId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McFileBoxFile WHERE fl_id = @flId
GO

-- == Board ==
CREATE PROCEDURE [dbo].[McBoardFileSelectById]
	@bfId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT bf_id, fg_id, bf_name, bf_size FROM dbo.McBoardFile WHERE bf_id = @bfId
GO

CREATE PROCEDURE [dbo].[McBoardFileDelete]
	@bfId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McBoardFile WHERE bf_id = @bfId
GO

-- == Approval ==
CREATE PROCEDURE [dbo].[ApvFileSelectById]
	@apfId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT apf_id, fg_id, bf_name, apf_owner, apf_size FROM dbo.ApvFile WHERE apf_id = @apfId
GO

CREATE PROCEDURE [dbo].[ApvFileDelete]
	@apfId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.ApvFile WHERE apf_id = @apfId
GO

-- == EtcTools ==
CREATE PROCEDURE [dbo].[McDomainUserUpdatePassword]
	@duId uniqueidentifier,
	@pwd nvarchar(256)
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomainUser SET du_pwd = @pwd WHERE du_id = @duId
GO

CREATE PROCEDURE [dbo].[McMailboxMsgSelectByMdId]
	@mdId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT mm_id, mb_id, md_id, fg_id, mm_subject, mm_fromName, mm_fromAddr, mm_sentTo, mm_rsTime, mm_size, mm_newFlag, mm_actionFlag, mm_attach, mm_searchText FROM dbo.McMailboxMsg WHERE md_id = @mdId ORDER BY mm_rsTime
GO

CREATE PROCEDURE [dbo].[McBoardThreadSelectAll]
AS
	SET NOCOUNT ON
	SELECT bt_id, bt_title, bt_content, bt_searchText FROM dbo.McBoardThread ORDER BY bt_id
GO

CREATE PROCEDURE [dbo].[McBoardThreadUpdateSearchText]
	@btId int,
	@searchText nvarchar(max)
AS
	SET NOCOUNT ON
	UPDATE dbo.McBoardThread SET bt_searchText = @searchText WHERE bt_id = @btId
GO

CREATE PROCEDURE [dbo].[ApvFileSelectAll]
AS
	SET NOCOUNT ON
	SELECT apf_id, fg_id, bf_name, apf_owner, apf_size FROM dbo.ApvFile ORDER BY apf_owner, bf_name
GO

CREATE PROCEDURE [dbo].[McExtPop3SelectAll]
AS
	SET NOCOUNT ON
	SELECT e.ep_id, e.du_id, e.ep_server, e.ep_account, e.ep_password, u.du_userId, d.dm_name FROM dbo.McExtPop3 e
		INNER JOIN dbo.McDomainUser u ON e.du_id = u.du_id INNER JOIN dbo.McDomain d ON u.dm_id = d.dm_id
		ORDER BY d.dm_name, u.du_userId, e.ep_server, e.ep_account
GO

CREATE PROCEDURE [dbo].[McExtPop3UpdatePassword]
	@epId uniqueidentifier,
	@password nvarchar(256)
AS
	SET NOCOUNT ON
	UPDATE dbo.McExtPop3 SET ep_password = @password WHERE ep_id = @epId
GO

-- == Global ==
CREATE PROCEDURE [dbo].[McGlobalSelectAll]
AS
	SET NOCOUNT ON
	SELECT * FROM dbo.McGlobal
GO

-- == ExternalPop3 ==
CREATE PROCEDURE [dbo].[McExtPop3SelectById]
	@duId uniqueidentifier,
	@epId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ep_id, du_id, ep_server, ep_port, ep_account, ep_password, ep_leaveMail, md_id FROM dbo.McExtPop3 WHERE ep_id = @epId AND du_id = @duId
GO

CREATE PROCEDURE [dbo].[McExtPop3UidlSelectByEpId]
	@epId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ep_id, eu_uidl FROM dbo.McExtPop3Uidl WHERE ep_id = @epId
GO

CREATE PROCEDURE [dbo].[McExtPop3UidlInsert]
	@epId uniqueidentifier,
	@uidl nvarchar(256)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McExtPop3Uidl (ep_id, eu_uidl) VALUES (@epId, @uidl)
GO

-- == Approval templates ==
CREATE PROCEDURE [dbo].[ApvTemplateSelectAll]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT apt_id, dm_id, apt_code, apt_name, apt_remark, apt_keepdays, apt_category, apt_apvline_flag, apt_flag FROM dbo.ApvTemplate WHERE dm_id = @dmId ORDER BY apt_code
GO

CREATE PROCEDURE [dbo].[ApvTemplateSelectById]
	@aptId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT apt_id, dm_id, apt_code, apt_name, apt_content, apt_remark, apt_keepdays, apt_referee, apt_category, apt_apvline, apt_apvline_flag, apt_flag FROM dbo.ApvTemplate WHERE apt_id = @aptId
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

CREATE PROCEDURE [dbo].[ApvTemplateDelete]
	@aptId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.ApvTemplate WHERE apt_id = @aptId
GO

-- The number of the domain's other templates (not @aptId) with this code.
CREATE PROCEDURE [dbo].[ApvTemplateExistSameCode]
	@dmId uniqueidentifier,
	@aptId uniqueidentifier,
	@code nvarchar(64)
AS
	SET NOCOUNT ON
	SELECT COUNT(*) FROM dbo.ApvTemplate WHERE dm_id = @dmId AND apt_id <> @aptId AND apt_code = @code
GO

-- == Send permission ==
CREATE PROCEDURE [dbo].[McGlobalConfig2GetValue]
	@AttrName nvarchar(40),
	@AttrValue nvarchar(max) OUTPUT
AS
	SET NOCOUNT ON
	SELECT @AttrValue = gc_attrvalue FROM dbo.McGlobalConfig2 WHERE gc_attrname = @AttrName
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

-- Asks the sending service to read its settings again: it clears SmtpsReqFlag when it has.
CREATE PROCEDURE [dbo].[McSmtpsSetReqFlag]
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.McGlobalConfig WHERE gc_attrname = 'SmtpsReqFlag')
		UPDATE dbo.McGlobalConfig SET gc_attrvalue = 'true' WHERE gc_attrname = 'SmtpsReqFlag'
	ELSE
		INSERT INTO dbo.McGlobalConfig (gc_attrname, gc_attrvalue) VALUES ('SmtpsReqFlag', 'true')
GO

-- A domain's users, with their account and name.
CREATE PROCEDURE [dbo].[McDomainUserSelectAll2]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT du_id, dm_id, du_userId, du_name, du_status FROM dbo.McDomainUser WHERE dm_id = @dmId ORDER BY du_userId
GO

-- == Logs ==
-- One page (from 0) of the rows the filter (a WHERE clause the console builds) keeps, newest first,
-- after their number.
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
CREATE PROCEDURE [dbo].[McServerUserLockSelectSmtp]
AS
	SET NOCOUNT ON
	SELECT l.svr_id, s.sr_name AS svr_name, l.uc_email, l.uc_ip, l.uc_failcount, l.uc_locktime FROM dbo.McServerUserLock l
		LEFT JOIN dbo.McSmtpR s ON s.sr_id = l.svr_id WHERE l.uc_type = 1 ORDER BY l.uc_locktime DESC
GO

CREATE PROCEDURE [dbo].[McServerUserLockSelectPop3]
AS
	SET NOCOUNT ON
	SELECT l.svr_id, s.p3_name AS svr_name, l.uc_email, l.uc_ip, l.uc_failcount, l.uc_locktime FROM dbo.McServerUserLock l
		LEFT JOIN dbo.McPop3 s ON s.p3_id = l.svr_id WHERE l.uc_type = 2 ORDER BY l.uc_locktime DESC
GO

CREATE PROCEDURE [dbo].[McServerUserLockSelectImap]
AS
	SET NOCOUNT ON
	SELECT l.svr_id, s.im_name AS svr_name, l.uc_email, l.uc_ip, l.uc_failcount, l.uc_locktime FROM dbo.McServerUserLock l
		LEFT JOIN dbo.McImap s ON s.im_id = l.svr_id WHERE l.uc_type = 3 ORDER BY l.uc_locktime DESC
GO

CREATE PROCEDURE [dbo].[McServerCmdQueueInsert]
	@svrId uniqueidentifier,
	@cmd nvarchar(64),
	@param nvarchar(1024)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McServerCmdQueue (svr_id, cq_command, cq_param, cq_time) VALUES (@svrId, @cmd, @param, GETDATE())
GO

CREATE PROCEDURE [dbo].[McWebAccessLockSelectLocked]
AS
	SET NOCOUNT ON
	SELECT wlk_id, wlk_email, wlk_ip, wlk_failcount, wlk_time FROM dbo.McWebAccessLock WHERE wlk_locked = 1 ORDER BY wlk_time DESC
GO

CREATE PROCEDURE [dbo].[McWebAccessLockDelete]
	@wlkId int
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McWebAccessLock WHERE wlk_id = @wlkId
GO

CREATE PROCEDURE [dbo].[McWebLoginUserSelectAll]
AS
	SET NOCOUNT ON
	SELECT au_email, au_appname, au_ip, au_logintime FROM dbo.McWebLoginUser ORDER BY au_email, au_appname
GO

CREATE PROCEDURE [dbo].[McWebLoginUserDeleteByEmail]
	@auEmail nvarchar(128),
	@auAppname nvarchar(64)
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McWebLoginUser WHERE au_email = @auEmail AND au_appname = @auAppname
GO

CREATE PROCEDURE [dbo].[McLoginInfoSelect]
AS
	SET NOCOUNT ON
	SELECT u.du_id, u.dm_id, u.du_userId + '@' + d.dm_name AS du_email, u.du_name, u.du_permitProtocol,
		i.li_smtp_ip, i.li_smtp_lat, i.li_pop3_ip, i.li_pop3_lat, i.li_imap_ip, i.li_imap_lat, i.li_web_ip, i.li_web_lat
		FROM dbo.McDomainUser u INNER JOIN dbo.McDomain d ON d.dm_id = u.dm_id LEFT JOIN dbo.McLoginInfo i ON i.du_id = u.du_id
		ORDER BY d.dm_name, u.du_userId
GO

CREATE PROCEDURE [dbo].[McIp4DomesticSelectAll]
AS
	SET NOCOUNT ON
	SELECT mi_sno, mi_eno FROM dbo.McIp4Domestic
GO

CREATE PROCEDURE [dbo].[McIp4DomesticUserDefinedSelectAll]
AS
	SET NOCOUNT ON
	SELECT mi_sno, mi_eno FROM dbo.McIp4DomesticUserDefined
GO

-- == W2: domains, users, administrators ==
CREATE PROCEDURE [dbo].[McDomainSelectAll2]
AS
	SET NOCOUNT ON
	SELECT d.dm_id, d.dm_name, d.dm_desc, d.dm_default, d.dm_maxuser, d.dm_maxmbox, d.dm_maxfbox,
		(SELECT COUNT(*) FROM dbo.McDomainUser u WHERE u.dm_id = d.dm_id) AS dm_sumuser
		FROM dbo.McDomain d ORDER BY d.dm_name
GO

-- The domain's users, their resources, group memberships and information, its access groups
-- and the domain itself.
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

CREATE PROCEDURE [dbo].[McDomainUpdateAllFlag]
	@flag int
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomain SET dm_flag = dm_flag | @flag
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

CREATE PROCEDURE [dbo].[McDomainUserSelectAllEx]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT * FROM dbo.McDomainUser WHERE dm_id = @dmId AND du_userId NOT LIKE N'***DEL***%' ORDER BY du_userId
GO

CREATE PROCEDURE [dbo].[McDomainUserSelectById2]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT u.du_id, u.dm_id, u.du_userId, u.du_name, d.dm_name FROM dbo.McDomainUser u INNER JOIN dbo.McDomain d ON d.dm_id = u.dm_id
		WHERE u.du_id = @duId
GO

CREATE PROCEDURE [dbo].[McDomainUserTobeDeleted]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomainUser SET du_userId = N'***DEL***' + du_userId WHERE du_id = @duId
	DELETE FROM dbo.McOrganization WHERE orz_member_id = @duId AND orz_type = 2
GO

CREATE PROCEDURE [dbo].[McDomainUserSelectAllTobeDeleted]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT du_id, du_userId, du_name FROM dbo.McDomainUser WHERE dm_id = @dmId AND du_userId LIKE N'***DEL***%' ORDER BY du_userId
GO

CREATE PROCEDURE [dbo].[McDomainUserRecoverFromTobeDeleted]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomainUser SET du_userId = REPLACE(du_userId, N'***DEL***', N'') WHERE du_id = @duId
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

CREATE PROCEDURE [dbo].[McDomainUserGetMailboxUsage]
	@duId uniqueidentifier,
	@permit bigint OUTPUT,
	@usage bigint OUTPUT
AS
	SET NOCOUNT ON
	SELECT @permit = du_permitMboxSize, @usage = du_usedMboxSize FROM dbo.McDomainUser WHERE du_id = @duId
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

CREATE PROCEDURE [dbo].[McDomainUserUpdateDesc]
	@duId uniqueidentifier,
	@desc nvarchar(256)
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomainUser SET du_desc = @desc WHERE du_id = @duId
GO

CREATE PROCEDURE [dbo].[McDomainUserUpdate2ndUserId]
	@duId uniqueidentifier,
	@userId2 nvarchar(64)
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomainUser SET du_2ndUserId = @userId2 WHERE du_id = @duId
GO

CREATE PROCEDURE [dbo].[McDomainUserDisplayNameUpdate]
	@duId uniqueidentifier,
	@name nvarchar(128)
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomainUser SET du_name = @name WHERE du_id = @duId
GO

CREATE PROCEDURE [dbo].[McDomainUserUpdateOtpSecret]
	@duId uniqueidentifier,
	@otpSecret nvarchar(128)
AS
	SET NOCOUNT ON
	UPDATE dbo.McDomainUser SET du_otpSecret = @otpSecret WHERE du_id = @duId
GO

CREATE PROCEDURE [dbo].[McDomainUserInfoSelectById]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT du_id, du_firstname, du_lastname, du_home_street, du_home_city, du_home_zipcode, du_home_state, du_home_country, du_home_phone, du_home_mobile,
		du_job_street, du_job_city, du_job_zipcode, du_job_state, du_job_country, du_job_webpage, du_job_phone, du_job_fax, du_job_company, du_job_title, du_job_department,
		du_memo, DATALENGTH(du_picture) AS picturelen FROM dbo.McDomainUserInfo WHERE du_id = @duId
GO

-- Middle name, nick name, e-mail, home fax and page, pager and office have no column: the
-- console passes them empty. @pointer gives the picture's text pointer for UPDATETEXT.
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
		du_job_company = @jobCompany, du_job_title = @jobTitle, du_job_department = @jobDepartment, du_memo = @memo, du_picture = 0x
		WHERE du_id = @duId
	SELECT @pointer = TEXTPTR(du_picture) FROM dbo.McDomainUserInfo WHERE du_id = @duId
GO

CREATE PROCEDURE [dbo].[McSystemAdminSelectAll]
AS
	SET NOCOUNT ON
	SELECT sa_id, sa_name, sa_lastlogon FROM dbo.McSystemAdmin ORDER BY sa_id
GO

CREATE PROCEDURE [dbo].[McSystemAdminDelete]
	@saId nvarchar(64)
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McSystemAdmin WHERE sa_id = @saId
GO

-- == Access groups and resource access (W3) ==
CREATE PROCEDURE [dbo].[McAccessGroupSelectById]
	@agId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT ag_id, dm_id, ag_name, ag_desc, ag_type FROM dbo.McAccessGroup WHERE ag_id = @agId
GO

CREATE PROCEDURE [dbo].[McAccessGroupUserSelectByGroup]
	@agId uniqueidentifier,
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT u.du_id, u.du_userId, u.du_name FROM dbo.McAccessGroupUser gu INNER JOIN dbo.McDomainUser u ON gu.du_id = u.du_id
		WHERE gu.ag_id = @agId AND u.dm_id = @dmId ORDER BY u.du_userId
GO

-- A custom group (ag_type 4); a name the domain already has is refused.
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

CREATE PROCEDURE [dbo].[McAccessGroupUserDelete]
	@agId uniqueidentifier,
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McAccessGroupUser WHERE ag_id = @agId AND du_id = @duId
GO

CREATE PROCEDURE [dbo].[McRefereeSelectByOwner]
	@dmId uniqueidentifier,
	@owner nvarchar(64)
AS
	SET NOCOUNT ON
	SELECT rf_referee FROM dbo.McReferee WHERE dm_id = @dmId AND rf_owner = @owner
GO

CREATE PROCEDURE [dbo].[McRefereeInsert]
	@dmId uniqueidentifier,
	@owner nvarchar(64),
	@referee nvarchar(256)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.McReferee (dm_id, rf_owner, rf_referee) VALUES (@dmId, @owner, @referee)
GO

CREATE PROCEDURE [dbo].[McRefereeDelete]
	@dmId uniqueidentifier,
	@owner nvarchar(64)
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McReferee WHERE dm_id = @dmId AND rf_owner = @owner
GO

-- McMailingList is the mailing lists' table (ml_mailId: the list's account).
CREATE PROCEDURE [dbo].[McMailingListExistAccount]
	@dmId uniqueidentifier,
	@account nvarchar(64)
AS
	SET NOCOUNT ON
	SELECT COUNT(*) FROM dbo.McMailingList WHERE dm_id = @dmId AND LOWER(ml_mailId) = LOWER(@account)
GO

CREATE PROCEDURE [dbo].[McRetireeSelectByDuId]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT du_id, rt_time FROM dbo.McRetiree WHERE du_id = @duId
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

CREATE PROCEDURE [dbo].[McRetireeDelete]
	@duId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McRetiree WHERE du_id = @duId
GO

-- The group goes with its members and its access to resources.
CREATE PROCEDURE [dbo].[McAccessGroupDelete]
	@agId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McAccessGroupUser WHERE ag_id = @agId
	DELETE FROM dbo.McResourceAccessGroup WHERE ag_id = @agId
	DELETE FROM dbo.McAccessGroup WHERE ag_id = @agId
GO

CREATE PROCEDURE [dbo].[McResourceAccessGroupSelectByResource]
	@resourceId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT g.ag_id, g.ag_name, g.ag_type, r.resourceId, r.accessFlag FROM dbo.McResourceAccessGroup r INNER JOIN dbo.McAccessGroup g ON r.ag_id = g.ag_id
		WHERE r.resourceId = @resourceId ORDER BY g.ag_type, g.ag_name
GO

CREATE PROCEDURE [dbo].[McResourceDomainUserSelectByResource]
	@resourceId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT u.du_id, u.du_userId, u.du_name, r.resourceId, r.accessFlag FROM dbo.McResourceDomainUser r INNER JOIN dbo.McDomainUser u ON r.du_id = u.du_id
		WHERE r.resourceId = @resourceId ORDER BY u.du_userId
GO

-- The forms that grant access save every listed group again: a group already granted gets the
-- new flags.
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

CREATE PROCEDURE [dbo].[McResourceAccessGroupDelete]
	@agId uniqueidentifier,
	@resourceId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McResourceAccessGroup WHERE ag_id = @agId AND resourceId = @resourceId
GO

CREATE PROCEDURE [dbo].[McResourceDomainUserDelete]
	@duId uniqueidentifier,
	@resourceId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.McResourceDomainUser WHERE du_id = @duId AND resourceId = @resourceId
GO

CREATE PROCEDURE [dbo].[McRsOrganizationSelectByOwner]
	@ownerId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT or_id, or_owner_id, or_name, or_desc FROM dbo.McRsOrganization WHERE or_owner_id = @ownerId ORDER BY or_name
GO

-- The root folder of a user's mailbox of that name (mcInbox …).
CREATE PROCEDURE [dbo].[McMailboxFolderSelectRoot]
	@duId uniqueidentifier,
	@name nvarchar(64)
AS
	SET NOCOUNT ON
	SELECT f.md_id, f.mb_id, f.md_name, f.md_parent FROM dbo.McMailboxFolder f INNER JOIN dbo.McRsMailbox m ON f.mb_id = m.mb_id
		WHERE m.mb_ownerId = @duId AND m.mb_name = @name AND f.md_parent = '00000000-0000-0000-0000-000000000000'
GO

CREATE PROCEDURE [dbo].[PsConfirmRuleSelectByDmId]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT r.cr_id, r.dm_id, r.cr_name, r.cr_flag, u.du_id, u.du_userId, u.du_name,
		(SELECT COUNT(*) FROM dbo.PsConfirmRuleSender s WHERE s.cr_id = r.cr_id) AS cr_sendercount
		FROM dbo.PsConfirmRule r INNER JOIN dbo.McDomainUser u ON r.cr_id = u.du_id WHERE r.dm_id = @dmId ORDER BY u.du_name
GO

CREATE PROCEDURE [dbo].[PsConfirmRuleSelectById]
	@crId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT r.cr_id, r.dm_id, r.cr_name, r.cr_flag, u.du_id, u.du_userId, u.du_name
		FROM dbo.PsConfirmRule r INNER JOIN dbo.McDomainUser u ON r.cr_id = u.du_id WHERE r.cr_id = @crId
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

CREATE PROCEDURE [dbo].[PsConfirmRuleUpdate]
	@crId uniqueidentifier,
	@name nvarchar(256),
	@flag int
AS
	SET NOCOUNT ON
	UPDATE dbo.PsConfirmRule SET cr_name = @name, cr_flag = @flag WHERE cr_id = @crId
GO

CREATE PROCEDURE [dbo].[PsConfirmRuleDelete]
	@crId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.PsConfirmRuleSender WHERE cr_id = @crId
	DELETE FROM dbo.PsConfirmRule WHERE cr_id = @crId
GO

CREATE PROCEDURE [dbo].[PsConfirmRuleSenderSelectByCrId]
	@crId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT cr_id, cr_senderid, cr_sendername FROM dbo.PsConfirmRuleSender WHERE cr_id = @crId ORDER BY cr_sendername
GO

CREATE PROCEDURE [dbo].[PsConfirmRuleSenderInsert]
	@crId uniqueidentifier,
	@senderId uniqueidentifier,
	@senderName nvarchar(256)
AS
	SET NOCOUNT ON
	INSERT INTO dbo.PsConfirmRuleSender (cr_id, cr_senderid, cr_sendername) VALUES (@crId, @senderId, @senderName)
GO

CREATE PROCEDURE [dbo].[PsConfirmRuleSenderDelete]
	@crId uniqueidentifier
AS
	SET NOCOUNT ON
	DELETE FROM dbo.PsConfirmRuleSender WHERE cr_id = @crId
GO

CREATE PROCEDURE [dbo].[McOrganizationSelectByOrId]
	@orId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT orz_id, or_id, orz_parent, orz_type, orz_name, orz_member_id, ort_id, orz_vieworder FROM dbo.McOrganization WHERE or_id = @orId
GO
