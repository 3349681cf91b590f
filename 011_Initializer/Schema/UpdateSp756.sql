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

IF OBJECT_ID('[dbo].[McSmtprSetReqFlag]') IS NOT NULL DROP PROCEDURE [dbo].[McSmtprSetReqFlag]
GO
CREATE PROCEDURE [dbo].[McSmtprSetReqFlag]
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.McGlobalConfig WHERE gc_attrname = 'SmtprReqFlag')
		UPDATE dbo.McGlobalConfig SET gc_attrvalue = 'true' WHERE gc_attrname = 'SmtprReqFlag'
	ELSE
		INSERT INTO dbo.McGlobalConfig (gc_attrname, gc_attrvalue) VALUES ('SmtprReqFlag', 'true')
GO

IF OBJECT_ID('[dbo].[McPop3SetReqFlag]') IS NOT NULL DROP PROCEDURE [dbo].[McPop3SetReqFlag]
GO
CREATE PROCEDURE [dbo].[McPop3SetReqFlag]
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.McGlobalConfig WHERE gc_attrname = 'Pop3ReqFlag')
		UPDATE dbo.McGlobalConfig SET gc_attrvalue = 'true' WHERE gc_attrname = 'Pop3ReqFlag'
	ELSE
		INSERT INTO dbo.McGlobalConfig (gc_attrname, gc_attrvalue) VALUES ('Pop3ReqFlag', 'true')
GO

IF OBJECT_ID('[dbo].[McImapSetReqFlag]') IS NOT NULL DROP PROCEDURE [dbo].[McImapSetReqFlag]
GO
CREATE PROCEDURE [dbo].[McImapSetReqFlag]
AS
	SET NOCOUNT ON
	IF EXISTS (SELECT * FROM dbo.McGlobalConfig WHERE gc_attrname = 'ImapReqFlag')
		UPDATE dbo.McGlobalConfig SET gc_attrvalue = 'true' WHERE gc_attrname = 'ImapReqFlag'
	ELSE
		INSERT INTO dbo.McGlobalConfig (gc_attrname, gc_attrvalue) VALUES ('ImapReqFlag', 'true')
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
