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
	SELECT @mbId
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
