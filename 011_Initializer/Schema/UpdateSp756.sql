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
	@abType int
AS
	SET NOCOUNT ON
	DECLARE @abId uniqueidentifier
	SET @abId = NEWID()
	INSERT INTO dbo.McRsAddressBook (ab_id, ab_ownerId, ab_name, ab_desc, ab_type) VALUES (@abId, @ownerId, @name, @desc, @abType)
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
	@cType int
AS
	SET NOCOUNT ON
	DECLARE @cId uniqueidentifier
	SET @cId = NEWID()
	INSERT INTO dbo.McRsCalendar (c_id, c_owner_id, c_name, c_desc, c_type) VALUES (@cId, @ownerId, @name, @desc, @cType)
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
	SELECT c_id, c_no, c_type, c_name, c_name_desc FROM dbo.Campaign WHERE c_id = @campaignId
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
	SELECT du_id, dm_id, du_userId, du_name, du_pwd, du_status, du_forward, du_forwardList, du_permitMboxSize, du_usedMboxSize, du_SpamOption, du_permitProtocol, du_permitFboxSize, du_maxMsgSize, du_desc, du_pwdSetDate, du_etcflag, du_2ndUserId, du_pwdLen, du_pwdCategory, du_pwdAccountDup FROM dbo.McDomainUser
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

-- == Mail-server settings (W7) ==
-- A service's settings; an update sets its reqflag, which the service reads with them.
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
	@p3Reqflag int,
	@p3ListenType int,
	@p3ListenAllowIps nvarchar(2000),
	@p3ListenDenyIps nvarchar(2000),
	@p3AuthType int,
	@p3Etcflag int
AS
	SET NOCOUNT ON
	UPDATE dbo.McPop3 SET p3_ip = @p3Ip, p3_port = @p3Port, p3_reqflag = @p3Reqflag, p3_listenType = @p3ListenType,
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
	@imReqflag int,
	@imListenType int,
	@imListenAllowIps nvarchar(2000),
	@imListenDenyIps nvarchar(2000),
	@imAuthType int,
	@imEtcflag int
AS
	SET NOCOUNT ON
	UPDATE dbo.McImap SET im_ip = @imIp, im_port = @imPort, im_reqflag = @imReqflag, im_listenType = @imListenType,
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

-- Asks the receiving services to read their settings again.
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

-- The sending service's queued messages: how many, a batch of them, one removed.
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

-- Days the services keep their logs and old mail.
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

-- The administrator's own domestic IPv4 ranges (numbers and the addresses as typed).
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

-- Every user's web-push subscription (the server's keys changed).
IF OBJECT_ID('[dbo].[WpuUserSubscriptionDeleteAll]') IS NOT NULL DROP PROCEDURE [dbo].[WpuUserSubscriptionDeleteAll]
GO
CREATE PROCEDURE [dbo].[WpuUserSubscriptionDeleteAll]
AS
	SET NOCOUNT ON
	DELETE FROM dbo.WpuUserSubscription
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

-- The number of the domain's other templates (not @aptId) with this code.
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

-- Asks the sending service to read its settings again: it clears SmtpsReqFlag when it has.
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

-- A domain's users, with their account and name.
IF OBJECT_ID('[dbo].[McDomainUserSelectAll2]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserSelectAll2]
GO
CREATE PROCEDURE [dbo].[McDomainUserSelectAll2]
	@dmId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT du_id, dm_id, du_userId, du_name, du_status FROM dbo.McDomainUser WHERE dm_id = @dmId ORDER BY du_userId
GO

-- == Logs ==
-- One page (from 0) of the rows the filter (a WHERE clause the console builds) keeps, newest first,
-- after their number.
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

-- The domain's users, their resources, group memberships and information, its access groups
-- and the domain itself.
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

-- Middle name, nick name, e-mail, home fax and page, pager and office have no column: the
-- console passes them empty. @pointer gives the text pointer of the picture (empty when there
-- is none yet), for UPDATETEXT.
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

-- A custom group (ag_type 4); a name the domain already has is refused.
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

-- McMailingList is the mailing lists' table (ml_mailId: the list's account).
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

-- The group goes with its members and its access to resources.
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

-- The forms that grant access save every listed group again: a group already granted gets the
-- new flags.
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

-- The root folder of a user's mailbox of that name (mcInbox …).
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

IF OBJECT_ID('[dbo].[McRsMailboxSelectByOwner]') IS NOT NULL DROP PROCEDURE [dbo].[McRsMailboxSelectByOwner]
GO
CREATE PROCEDURE [dbo].[McRsMailboxSelectByOwner]
	@ownerId uniqueidentifier
AS
	SET NOCOUNT ON
	SELECT mb_id, mb_ownerId, mb_name, mb_desc, mb_type, mb_order, mb_usedSize FROM dbo.McRsMailbox WHERE mb_ownerId = @ownerId ORDER BY mb_order, mb_name
GO

IF OBJECT_ID('[dbo].[McDomainUserSelectAllAddress]') IS NOT NULL DROP PROCEDURE [dbo].[McDomainUserSelectAllAddress]
GO
CREATE PROCEDURE [dbo].[McDomainUserSelectAllAddress]
AS
	SET NOCOUNT ON
	SELECT u.du_userId + '@' + d.dm_name AS du_mailaddr, u.du_id FROM dbo.McDomainUser u INNER JOIN dbo.McDomain d ON d.dm_id = u.dm_id ORDER BY d.dm_name, u.du_userId
GO
