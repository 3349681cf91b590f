-- Tables of the mail server's database. Run by the Initializer batch by batch (split at GO).
-- Each area keeps its tables under its own heading.

-- == System ==
CREATE TABLE [dbo].[McGlobalConfig] (
	[gc_attrname] [nvarchar] (40) NOT NULL PRIMARY KEY,
	[gc_attrvalue] [nvarchar] (260) NULL
)
GO

CREATE TABLE [dbo].[McFileGroup] (
	[fg_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[fg_type] [int] NOT NULL,
	[fg_name] [nvarchar] (64) NOT NULL,
	[fg_path] [nvarchar] (260) NOT NULL,
	[fg_weight] [int] NOT NULL DEFAULT (100)
)
GO

CREATE TABLE [dbo].[McMimeMap] (
	[mm_ext] [nvarchar] (32) NOT NULL PRIMARY KEY,
	[mm_type] [nvarchar] (128) NOT NULL
)
GO
