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

-- == SysAdmin ==
CREATE TABLE [dbo].[McSystemAdmin] (
	[sa_id] [nvarchar] (64) NOT NULL PRIMARY KEY,
	[sa_pwd] [nvarchar] (256) NOT NULL,
	[sa_name] [nvarchar] (64) NULL,
	[sa_lastlogon] [datetime] NULL
)
GO

CREATE TABLE [dbo].[McAdminAccessLog] (
	[al_id] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY,
	[al_time] [datetime] NOT NULL DEFAULT (GETDATE()),
	[al_ip] [nvarchar] (40) NULL,
	[al_loginaddr] [nvarchar] (128) NULL,
	[al_operation] [int] NOT NULL,
	[al_desc] [nvarchar] (512) NULL
)
GO

-- == Services ==
CREATE TABLE [dbo].[McSmtpR] (
	[sr_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[sr_name] [nvarchar] (64) NOT NULL,
	[sr_status] [int] NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[McSmtpS] (
	[ss_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[ss_name] [nvarchar] (64) NOT NULL,
	[ss_status] [int] NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[McPop3] (
	[p3_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[p3_name] [nvarchar] (64) NOT NULL,
	[p3_status] [int] NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[McImap] (
	[im_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[im_name] [nvarchar] (64) NOT NULL,
	[im_status] [int] NOT NULL DEFAULT (0)
)
GO

-- == Mailer ==
CREATE TABLE [dbo].[LoginUser] (
	[lu_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[lu_name] [nvarchar] (60) NOT NULL,
	[lu_pwd] [nvarchar] (60) NULL,
	[lu_type] [int] NOT NULL,
	[lu_status] [int] NOT NULL,
	[lu_desc] [nvarchar] (250) NULL
)
GO

CREATE TABLE [dbo].[Campaign] (
	[c_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[c_no] [int] NOT NULL DEFAULT (0),
	[c_type] [int] NOT NULL,
	[c_name] [nvarchar] (50) NOT NULL,
	[c_name_desc] [nvarchar] (250) NULL
)
GO

CREATE TABLE [dbo].[CampaignTree] (
	[c_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[ct_parent] [uniqueidentifier] NOT NULL,
	[ct_name] [nvarchar] (50) NOT NULL,
	[ct_type] [int] NOT NULL
)
GO
