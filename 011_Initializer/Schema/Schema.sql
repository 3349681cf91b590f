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

-- == Mailbox ==
CREATE TABLE [dbo].[McMailboxFolder] (
	[md_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[mb_id] [uniqueidentifier] NOT NULL,
	[md_name] [nvarchar] (128) NOT NULL,
	[md_parent] [uniqueidentifier] NOT NULL
)
GO

CREATE INDEX [IX_McMailboxFolder_mb] ON [dbo].[McMailboxFolder] ([mb_id])
GO

CREATE TABLE [dbo].[McMailboxMsg] (
	[mm_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[mb_id] [uniqueidentifier] NOT NULL,
	[md_id] [uniqueidentifier] NOT NULL,
	[fg_id] [uniqueidentifier] NOT NULL,
	[mm_subject] [nvarchar] (512) NOT NULL DEFAULT (''),
	[mm_fromName] [nvarchar] (128) NOT NULL DEFAULT (''),
	[mm_fromAddr] [nvarchar] (256) NOT NULL DEFAULT (''),
	[mm_sentTo] [nvarchar] (max) NOT NULL DEFAULT (''),
	[mm_rsTime] [datetime] NOT NULL,
	[mm_size] [bigint] NOT NULL,
	[mm_newFlag] [int] NOT NULL,
	[mm_actionFlag] [int] NOT NULL,
	[mm_attach] [bit] NOT NULL DEFAULT (0),
	[mm_searchText] [nvarchar] (max) NOT NULL DEFAULT ('')
)
GO

CREATE INDEX [IX_McMailboxMsg_md] ON [dbo].[McMailboxMsg] ([md_id])
GO
