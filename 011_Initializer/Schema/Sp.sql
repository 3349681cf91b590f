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
	SELECT c_id, c_no, c_type, c_name, c_name_desc FROM dbo.Campaign WHERE c_id = @campaignId
GO
