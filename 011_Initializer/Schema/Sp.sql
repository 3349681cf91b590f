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
