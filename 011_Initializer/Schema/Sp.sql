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
