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

-- == Domain ==
CREATE TABLE [dbo].[McDomain] (
	[dm_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[dm_name] [nvarchar] (128) NOT NULL,
	[dm_desc] [nvarchar] (256) NULL,
	[dm_default] [int] NOT NULL DEFAULT (0),
	[dm_maxuser] [int] NOT NULL DEFAULT (-1),
	[dm_maxmbox] [bigint] NOT NULL DEFAULT (-1),
	[dm_maxfbox] [bigint] NOT NULL DEFAULT (-1),
	[dm_flag] [int] NOT NULL DEFAULT (0)
)
GO

CREATE UNIQUE INDEX [IX_McDomain_name] ON [dbo].[McDomain] ([dm_name])
GO

-- == User ==
CREATE TABLE [dbo].[McDomainUser] (
	[du_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[dm_id] [uniqueidentifier] NOT NULL,
	[du_userId] [nvarchar] (64) NOT NULL,
	[du_name] [nvarchar] (128) NOT NULL,
	[du_pwd] [nvarchar] (256) NOT NULL,
	[du_status] [int] NOT NULL,
	[du_forward] [int] NOT NULL DEFAULT (0),
	[du_forwardList] [nvarchar] (max) NOT NULL DEFAULT (''),
	[du_permitMboxSize] [bigint] NOT NULL,
	[du_usedMboxSize] [bigint] NOT NULL DEFAULT (0),
	[du_SpamOption] [int] NOT NULL DEFAULT (0),
	[du_permitProtocol] [int] NOT NULL,
	[du_permitFboxSize] [bigint] NOT NULL,
	[du_maxMsgSize] [bigint] NOT NULL DEFAULT (0),
	[du_desc] [nvarchar] (256) NULL,
	[du_pwdSetDate] [datetime] NOT NULL DEFAULT (GETUTCDATE()),
	[du_etcflag] [int] NULL DEFAULT (0),
	[du_2ndUserId] [nvarchar] (64) NULL,
	[du_pwdLen] [int] NULL,
	[du_pwdCategory] [int] NULL,
	[du_pwdAccountDup] [int] NULL,
	[du_otpSecret] [nvarchar] (128) NULL,
	[du_imapclient] [int] NULL,
	[du_permitSentDaily] [int] NULL,
	[du_useSignature] [bit] NOT NULL DEFAULT (0),
	[du_textSignature] [nvarchar] (max) NULL,
	[du_htmlSignature] [nvarchar] (max) NULL
)
GO

CREATE UNIQUE INDEX [IX_McDomainUser_account] ON [dbo].[McDomainUser] ([dm_id], [du_userId])
GO

-- Personal information of a user, and the picture shown on the user information page.
CREATE TABLE [dbo].[McDomainUserInfo] (
	[du_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[du_firstname] [nvarchar] (256) NULL,
	[du_lastname] [nvarchar] (256) NULL,
	[du_home_street] [nvarchar] (256) NULL,
	[du_home_city] [nvarchar] (256) NULL,
	[du_home_zipcode] [nvarchar] (256) NULL,
	[du_home_state] [nvarchar] (256) NULL,
	[du_home_country] [nvarchar] (256) NULL,
	[du_home_phone] [nvarchar] (256) NULL,
	[du_home_mobile] [nvarchar] (256) NULL,
	[du_job_street] [nvarchar] (256) NULL,
	[du_job_city] [nvarchar] (256) NULL,
	[du_job_zipcode] [nvarchar] (256) NULL,
	[du_job_state] [nvarchar] (256) NULL,
	[du_job_country] [nvarchar] (256) NULL,
	[du_job_webpage] [nvarchar] (256) NULL,
	[du_job_phone] [nvarchar] (256) NULL,
	[du_job_fax] [nvarchar] (256) NULL,
	[du_job_company] [nvarchar] (256) NULL,
	[du_job_title] [nvarchar] (256) NULL,
	[du_job_department] [nvarchar] (256) NULL,
	[du_memo] [nvarchar] (max) NULL,
	[du_picture] [image] NULL
)
GO

-- Who gets a copy of what an account sends.
CREATE TABLE [dbo].[McReferee] (
	[dm_id] [uniqueidentifier] NOT NULL,
	[rf_owner] [nvarchar] (64) NOT NULL,
	[rf_referee] [nvarchar] (256) NOT NULL
)
GO

-- The date from which a user flagged Retiree is retired.
CREATE TABLE [dbo].[McRetiree] (
	[du_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[rt_time] [datetime] NOT NULL
)
GO

-- == Resource ==
CREATE TABLE [dbo].[McRsMailbox] (
	[mb_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[mb_ownerId] [uniqueidentifier] NOT NULL,
	[mb_name] [nvarchar] (64) NOT NULL,
	[mb_desc] [nvarchar] (256) NULL,
	[mb_type] [int] NOT NULL,
	[mb_order] [int] NOT NULL DEFAULT (0),
	[mb_usedSize] [bigint] NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[McRsAddressBook] (
	[ab_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[ab_ownerId] [uniqueidentifier] NOT NULL,
	[ab_name] [nvarchar] (64) NOT NULL,
	[ab_desc] [nvarchar] (256) NULL,
	[ab_type] [int] NOT NULL,
	[ab_flag] [int] NULL DEFAULT (0),
	[ab_order] [int] NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[McRsFileBox] (
	[fb_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[fb_ownerId] [uniqueidentifier] NOT NULL,
	[fb_name] [nvarchar] (64) NOT NULL,
	[fb_desc] [nvarchar] (256) NULL,
	[fb_type] [int] NOT NULL,
	[fb_permitSize] [bigint] NOT NULL DEFAULT (-1),
	[fb_order] [int] NOT NULL DEFAULT (0),
	[fb_password] [nvarchar] (64) NULL,
	[fb_permFlag] [int] NOT NULL DEFAULT (0),
	[fb_usedSize] [bigint] NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[McRsCalendar] (
	[c_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[c_owner_id] [uniqueidentifier] NOT NULL,
	[c_name] [nvarchar] (64) NOT NULL,
	[c_desc] [nvarchar] (256) NOT NULL DEFAULT (''),
	[c_type] [int] NOT NULL DEFAULT (0),
	[c_order] [int] NOT NULL DEFAULT (0)
)
GO

CREATE INDEX [IX_McRsCalendar_Owner] ON [dbo].[McRsCalendar] ([c_owner_id])
GO

CREATE TABLE [dbo].[McResourceDomainUser] (
	[du_id] [uniqueidentifier] NOT NULL,
	[resourceId] [uniqueidentifier] NOT NULL,
	[accessFlag] [int] NOT NULL,
	CONSTRAINT [PK_McResourceDomainUser] PRIMARY KEY ([du_id], [resourceId])
)
GO

-- == AccessGroup ==
CREATE TABLE [dbo].[McAccessGroup] (
	[ag_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[dm_id] [uniqueidentifier] NOT NULL,
	[ag_name] [nvarchar] (64) NOT NULL,
	[ag_desc] [nvarchar] (256) NOT NULL DEFAULT (''),
	[ag_type] [int] NOT NULL
)
GO

CREATE TABLE [dbo].[McAccessGroupUser] (
	[ag_id] [uniqueidentifier] NOT NULL,
	[du_id] [uniqueidentifier] NOT NULL,
	CONSTRAINT [PK_McAccessGroupUser] PRIMARY KEY ([ag_id], [du_id])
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
	[sr_status] [int] NOT NULL DEFAULT (0),
	[sr_ip] [nvarchar] (40) NOT NULL DEFAULT (''),
	[sr_port] [int] NOT NULL DEFAULT (25),
	[sr_reqflag] [int] NOT NULL DEFAULT (0),
	[sr_dnsIp1] [nvarchar] (40) NOT NULL DEFAULT (''),
	[sr_dnsIp2] [nvarchar] (40) NOT NULL DEFAULT (''),
	[sr_authType] [int] NOT NULL DEFAULT (0),
	[sr_listenType] [int] NOT NULL DEFAULT (0),
	[sr_listenAllowIps] [nvarchar] (2000) NOT NULL DEFAULT (''),
	[sr_listenDenyIps] [nvarchar] (2000) NOT NULL DEFAULT (''),
	[sr_relayType] [int] NOT NULL DEFAULT (1),
	[sr_relayAllowIps] [nvarchar] (2000) NOT NULL DEFAULT (''),
	[sr_relayDenyIps] [nvarchar] (2000) NOT NULL DEFAULT (''),
	[sr_uselock] [int] NOT NULL DEFAULT (0),
	[sr_locktime] [int] NOT NULL DEFAULT (1800),
	[sr_lockfail] [int] NOT NULL DEFAULT (5),
	[sr_intranet] [int] NOT NULL DEFAULT (0),
	[sr_intranet_ips] [nvarchar] (2000) NOT NULL DEFAULT (''),
	[sr_etcflag] [int] NOT NULL DEFAULT (3)
)
GO

CREATE TABLE [dbo].[McSmtpS] (
	[ss_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[ss_name] [nvarchar] (64) NOT NULL,
	[ss_status] [int] NOT NULL DEFAULT (0),
	[ss_ip] [nvarchar] (40) NOT NULL DEFAULT (''),
	[ss_reqflag] [int] NOT NULL DEFAULT (0),
	[ss_dnsIp1] [nvarchar] (40) NOT NULL DEFAULT (''),
	[ss_dnsIp2] [nvarchar] (40) NOT NULL DEFAULT (''),
	[ss_useOutbound] [bit] NOT NULL DEFAULT (0),
	[ss_outboundIp] [nvarchar] (256) NOT NULL DEFAULT (''),
	[ss_outboundPort] [int] NOT NULL DEFAULT (25),
	[ss_outboundAuthId] [nvarchar] (256) NOT NULL DEFAULT (''),
	[ss_outboundAuthPwd] [nvarchar] (256) NOT NULL DEFAULT (''),
	[ss_etcflag] [int] NOT NULL DEFAULT (3),
	[ss_permitdomain] [nvarchar] (2000) NOT NULL DEFAULT (''),
	[ss_retfromname1] [nvarchar] (256) NOT NULL DEFAULT (''),
	[ss_retsubject1] [nvarchar] (256) NOT NULL DEFAULT (''),
	[ss_retmsg1] [nvarchar] (2000) NOT NULL DEFAULT (''),
	[ss_retfromname2] [nvarchar] (256) NOT NULL DEFAULT (''),
	[ss_retsubject2] [nvarchar] (256) NOT NULL DEFAULT (''),
	[ss_retmsg2] [nvarchar] (2000) NOT NULL DEFAULT ('')
)
GO

CREATE TABLE [dbo].[McPop3] (
	[p3_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[p3_name] [nvarchar] (64) NOT NULL,
	[p3_status] [int] NOT NULL DEFAULT (0),
	[p3_ip] [nvarchar] (40) NOT NULL DEFAULT (''),
	[p3_port] [int] NOT NULL DEFAULT (110),
	[p3_ssl_port] [int] NOT NULL DEFAULT (995),
	[p3_reqflag] [int] NOT NULL DEFAULT (0),
	[p3_authType] [int] NOT NULL DEFAULT (2),
	[p3_listenType] [int] NOT NULL DEFAULT (0),
	[p3_listenAllowIps] [nvarchar] (2000) NOT NULL DEFAULT (''),
	[p3_listenDenyIps] [nvarchar] (2000) NOT NULL DEFAULT (''),
	[p3_uselock] [int] NOT NULL DEFAULT (0),
	[p3_locktime] [int] NOT NULL DEFAULT (1800),
	[p3_lockfail] [int] NOT NULL DEFAULT (5),
	[p3_intranet] [int] NOT NULL DEFAULT (0),
	[p3_intranet_ips] [nvarchar] (2000) NOT NULL DEFAULT (''),
	[p3_etcflag] [int] NOT NULL DEFAULT (3)
)
GO

CREATE TABLE [dbo].[McImap] (
	[im_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[im_name] [nvarchar] (64) NOT NULL,
	[im_status] [int] NOT NULL DEFAULT (0),
	[im_ip] [nvarchar] (40) NOT NULL DEFAULT (''),
	[im_port] [int] NOT NULL DEFAULT (143),
	[im_ssl_port] [int] NOT NULL DEFAULT (993),
	[im_reqflag] [int] NOT NULL DEFAULT (0),
	[im_authType] [int] NOT NULL DEFAULT (2),
	[im_listenType] [int] NOT NULL DEFAULT (0),
	[im_listenAllowIps] [nvarchar] (2000) NOT NULL DEFAULT (''),
	[im_listenDenyIps] [nvarchar] (2000) NOT NULL DEFAULT (''),
	[im_uselock] [int] NOT NULL DEFAULT (0),
	[im_locktime] [int] NOT NULL DEFAULT (1800),
	[im_lockfail] [int] NOT NULL DEFAULT (5),
	[im_intranet] [int] NOT NULL DEFAULT (0),
	[im_intranet_ips] [nvarchar] (2000) NOT NULL DEFAULT (''),
	[im_etcflag] [int] NOT NULL DEFAULT (3)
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
	[c_createtime] [datetime] NOT NULL DEFAULT (GETDATE()),
	[c_space_used] [bigint] NOT NULL DEFAULT (0),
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

-- A campaign's message and recipients; each send, relay or secure campaign has one row.
CREATE TABLE [dbo].[CampaignTarget] (
	[c_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[ct_connstr] [nvarchar] (200) NOT NULL DEFAULT (''),
	[ct_query] [ntext] NOT NULL DEFAULT (''),
	[ct_from_addr] [nvarchar] (128) NOT NULL DEFAULT (''),
	[ct_from_name] [nvarchar] (128) NOT NULL DEFAULT (''),
	[ct_toaddr_field] [nvarchar] (100) NOT NULL DEFAULT (''),
	[ct_toname_field] [nvarchar] (100) NOT NULL DEFAULT (''),
	[ct_subject] [nvarchar] (200) NOT NULL DEFAULT (''),
	[ct_htmlbody] [ntext] NOT NULL DEFAULT (''),
	[ct_charset] [nvarchar] (50) NOT NULL DEFAULT (''),
	[ct_trace] [int] NOT NULL DEFAULT (0),
	[ct_trace_url] [nvarchar] (200) NOT NULL DEFAULT (''),
	[ct_test_toaddr] [nvarchar] (128) NOT NULL DEFAULT (''),
	[ct_activex_template] [ntext] NOT NULL DEFAULT (''),
	[ct_pwd_field] [nvarchar] (100) NOT NULL DEFAULT (''),
	[ct_pwd_hint] [nvarchar] (200) NOT NULL DEFAULT (''),
	[ct_pwd_fail] [nvarchar] (200) NOT NULL DEFAULT (''),
	[ct_encrypt_body] [ntext] NOT NULL DEFAULT (''),
	[ct_final_htmlbody] [ntext] NOT NULL DEFAULT ('')
)
GO

-- A campaign's sending: state (0 wait, 1 start, 2 stop, 3 complete), option flags, schedule,
-- retries, HELO, outbound server and DKIM key.
CREATE TABLE [dbo].[SendOption] (
	[c_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[so_status] [int] NOT NULL DEFAULT (0),
	[so_flag] [int] NOT NULL DEFAULT (0),
	[so_schedule] [datetime] NOT NULL DEFAULT ('1899-12-30'),
	[so_max_send] [int] NOT NULL DEFAULT (3),
	[so_retry_intv] [int] NOT NULL DEFAULT (10),
	[so_helo_domain] [nvarchar] (255) NOT NULL DEFAULT (''),
	[so_out_server] [nvarchar] (255) NOT NULL DEFAULT (''),
	[so_out_port] [int] NOT NULL DEFAULT (25),
	[so_out_authuser] [nvarchar] (255) NOT NULL DEFAULT (''),
	[so_out_authpwd] [nvarchar] (255) NOT NULL DEFAULT (''),
	[dk_id] [uniqueidentifier] NULL
)
GO

CREATE TABLE [dbo].[CampaignAttach] (
	[ca_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[c_id] [uniqueidentifier] NOT NULL,
	[ca_filename] [nvarchar] (200) NOT NULL,
	[ca_filesize] [int] NOT NULL,
	[ca_attach] [image] NULL
)
GO

-- The message's links whose clicks are traced.
-- A campaign's tracked links; clicks on them are kept in LinkClickLog_<c_no>.
CREATE TABLE [dbo].[CampaignLink] (
	[cl_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[c_id] [uniqueidentifier] NOT NULL,
	[cl_name] [nvarchar] (500) NOT NULL,
	[cl_desturl] [nvarchar] (1500) NOT NULL
)
GO

-- What the sending service wrote of a campaign's test send.
CREATE TABLE [dbo].[CampaignTestLog] (
	[c_id] [uniqueidentifier] NOT NULL,
	[tl_time] [datetime] NOT NULL DEFAULT (GETDATE()),
	[tl_to] [nvarchar] (256) NOT NULL,
	[tl_errtype] [int] NOT NULL DEFAULT (0),
	[tl_errcode] [int] NOT NULL DEFAULT (0),
	[tl_errmsg] [nvarchar] (512) NULL
)
GO

-- The sending service's events of a campaign (1 information, 2 caution, 3 error).
CREATE TABLE [dbo].[EventLog] (
	[el_id] [uniqueidentifier] NOT NULL PRIMARY KEY DEFAULT (NEWID()),
	[c_id] [uniqueidentifier] NOT NULL,
	[el_time] [datetime] NOT NULL DEFAULT (GETDATE()),
	[el_type] [int] NOT NULL,
	[el_msg] [nvarchar] (512) NOT NULL
)
GO

-- The Mailer's settings (LicenseType, ServiceStarted ...).
CREATE TABLE [dbo].[GlobalConfig] (
	[gc_attrname] [nvarchar] (40) NOT NULL PRIMARY KEY,
	[gc_attrvalue] [nvarchar] (260) NULL
)
GO

-- Commands to the Mailer's services, which read and remove them.
CREATE TABLE [dbo].[CommandQueue] (
	[cq_id] [uniqueidentifier] NOT NULL PRIMARY KEY DEFAULT (NEWID()),
	[cq_time] [datetime] NOT NULL DEFAULT (GETDATE()),
	[cq_command] [nvarchar] (100) NOT NULL,
	[cq_param1] [nvarchar] (260) NULL,
	[cq_param2] [nvarchar] (260) NULL
)
GO

CREATE TABLE [dbo].[AddrBook] (
	[ab_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[ab_name] [nvarchar] (60) NOT NULL,
	[ab_desc] [nvarchar] (250) NULL,
	[ab_ownerid] [nvarchar] (60) NOT NULL,
	[ab_count] [int] NOT NULL DEFAULT (0),
	[ab_public] [int] NOT NULL DEFAULT (0)
)
GO

-- An address book's contacts, numbered (the contact pages key them by c_id); c_subscribe 0 when
-- the address refuses the Mailer's mail.
CREATE TABLE [dbo].[Contact] (
	[c_id] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY,
	[ab_id] [uniqueidentifier] NOT NULL,
	[c_name] [nvarchar] (128) NOT NULL,
	[c_email] [nvarchar] (128) NOT NULL,
	[c_subscribe] [int] NOT NULL DEFAULT (1),
	[c_usrcol01] [nvarchar] (100) NULL,
	[c_usrcol02] [nvarchar] (100) NULL,
	[c_usrcol03] [nvarchar] (100) NULL,
	[c_usrcol04] [nvarchar] (100) NULL,
	[c_usrcol05] [nvarchar] (100) NULL
)
GO

CREATE TABLE [dbo].[Template] (
	[tp_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[tp_name] [nvarchar] (120) NOT NULL,
	[tp_content] [ntext] NOT NULL DEFAULT (''),
	[tp_ownerid] [nvarchar] (60) NOT NULL,
	[tp_public] [int] NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[DkimOption] (
	[dk_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[dk_domain] [nvarchar] (100) NOT NULL,
	[dk_selector] [nvarchar] (100) NOT NULL,
	[dk_privatekey] [ntext] NULL,
	[dk_publickey] [ntext] NULL
)
GO

-- == Calendar ==
CREATE TABLE [dbo].[McCalendar] (
	[ci_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[c_id] [uniqueidentifier] NOT NULL,
	[cr_id] [uniqueidentifier] NOT NULL,
	[ci_begin] [datetime] NOT NULL,
	[ci_end] [datetime] NOT NULL,
	[ci_subject] [nvarchar] (256) NOT NULL,
	[ci_place] [nvarchar] (256) NOT NULL DEFAULT (''),
	[ci_flag] [int] NOT NULL DEFAULT (0),
	[ci_alertminute] [int] NOT NULL DEFAULT (0),
	[ci_excepttime] [datetime] NULL
)
GO

CREATE INDEX [IX_McCalendar_Calendar] ON [dbo].[McCalendar] ([c_id], [ci_begin])
GO

CREATE TABLE [dbo].[McCalendarRecur2] (
	[cr_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[c_id] [uniqueidentifier] NOT NULL,
	[cr_type] [int] NOT NULL,
	[cr_begin] [datetime] NOT NULL,
	[cr_end] [datetime] NOT NULL,
	[cr_subject] [nvarchar] (256) NOT NULL,
	[cr_memo] [nvarchar] (max) NOT NULL DEFAULT (''),
	[cr_place] [nvarchar] (256) NOT NULL DEFAULT (''),
	[cr_flag] [int] NOT NULL DEFAULT (0),
	[cr_alertminute] [int] NOT NULL DEFAULT (0),
	[cr_endtype] [int] NOT NULL DEFAULT (0),
	[cr_occurrence] [int] NOT NULL DEFAULT (0),
	[cr_until] [datetime] NOT NULL,
	[cr_interval] [int] NOT NULL DEFAULT (1),
	[cr_weekofmonth] [int] NOT NULL DEFAULT (1),
	[cr_dayofweek] [int] NOT NULL DEFAULT (0),
	[cr_monthofyear] [int] NOT NULL DEFAULT (0),
	[cr_dayofmonth] [int] NOT NULL DEFAULT (0)
)
GO

CREATE INDEX [IX_McCalendarRecur2_Calendar] ON [dbo].[McCalendarRecur2] ([c_id])
GO

-- == WebPush ==
CREATE TABLE [dbo].[WpuUserSubscription] (
	[ud_id] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY,
	[du_id] [uniqueidentifier] NOT NULL,
	[ud_service] [int] NOT NULL,
	[ud_scope] [nvarchar] (260) NULL,
	[ud_subscription] [nvarchar] (max) NOT NULL,
	[ud_time] [datetime] NOT NULL DEFAULT (GETDATE())
)
GO

CREATE TABLE [dbo].[WpuUserNotifyRule] (
	[du_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[ur_flag] [int] NOT NULL,
	[ur_weekday] [int] NOT NULL,
	[ur_begintime] [bigint] NOT NULL,
	[ur_endtime] [bigint] NOT NULL,
	[ur_utcoffset] [bigint] NOT NULL
)
GO

CREATE TABLE [dbo].[WpuMailNotifyList] (
	[mn_id] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY,
	[du_id] [uniqueidentifier] NOT NULL,
	[mm_id] [uniqueidentifier] NOT NULL,
	[mn_rstime] [datetime] NOT NULL,
	[mn_from] [nvarchar] (256) NOT NULL,
	[mn_subject] [nvarchar] (512) NOT NULL
)
GO

CREATE TABLE [dbo].[WpuCalendarNotifyList] (
	[cn_id] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY,
	[du_id] [uniqueidentifier] NOT NULL,
	[cn_key] [nvarchar] (160) NOT NULL,
	[cn_calname] [nvarchar] (64) NOT NULL,
	[cn_subject] [nvarchar] (256) NOT NULL,
	[cn_indate] [datetime] NOT NULL,
	[cn_notified] [bit] NOT NULL
)
GO

CREATE TABLE [dbo].[WpuBoardNotifyList] (
	[bn_id] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY,
	[du_id] [uniqueidentifier] NOT NULL,
	[bt_id] [int] NOT NULL,
	[bn_bname] [nvarchar] (64) NOT NULL,
	[bn_writer] [nvarchar] (128) NOT NULL,
	[bn_subject] [nvarchar] (256) NOT NULL,
	[bn_type] [int] NOT NULL,
	[bn_indate] [datetime] NOT NULL DEFAULT (GETDATE())
)
GO

CREATE TABLE [dbo].[WpuApvNotifyList] (
	[an_id] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY,
	[du_id] [uniqueidentifier] NOT NULL,
	[apd_id] [uniqueidentifier] NOT NULL,
	[an_drafter] [nvarchar] (128) NOT NULL,
	[an_subject] [nvarchar] (256) NOT NULL,
	[an_comment] [nvarchar] (1024) NOT NULL,
	[an_acttype] [int] NOT NULL,
	[an_actdate] [datetime] NOT NULL,
	[an_apvtype] [nvarchar] (32) NOT NULL
)
GO

-- == Organization ==
CREATE TABLE [dbo].[McRsOrganization] (
	[or_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[or_owner_id] [uniqueidentifier] NOT NULL,
	[or_name] [nvarchar] (64) NOT NULL,
	[or_desc] [nvarchar] (256) NOT NULL DEFAULT ('')
)
GO

CREATE TABLE [dbo].[McOrganization] (
	[orz_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[or_id] [uniqueidentifier] NOT NULL,
	[orz_parent] [uniqueidentifier] NOT NULL,
	[orz_type] [int] NOT NULL,
	[orz_name] [nvarchar] (128) NOT NULL,
	[orz_member_id] [uniqueidentifier] NOT NULL,
	[ort_id] [uniqueidentifier] NULL,
	[orz_vieworder] [int] NULL,
	[orz_extmailaddr] [nvarchar] (256) NULL,
	[orz_referer] [nvarchar] (512) NULL
)
GO

CREATE TABLE [dbo].[McOrgzTitle] (
	[ort_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[or_id] [uniqueidentifier] NOT NULL,
	[ort_name] [nvarchar] (64) NOT NULL,
	[ort_vieworder] [int] NOT NULL DEFAULT (1)
)
GO

CREATE UNIQUE INDEX [IX_McOrgzTitle_name] ON [dbo].[McOrgzTitle] ([or_id], [ort_name])
GO

-- == User filters (mail rules) ==
CREATE TABLE [dbo].[McUserFilter] (
	[uf_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[du_id] [uniqueidentifier] NOT NULL,
	[uf_sequence] [int] NOT NULL,
	[uf_name] [nvarchar] (64) NOT NULL,
	[uf_apply] [bit] NOT NULL,
	[uf_type] [int] NOT NULL,
	[uf_field] [int] NOT NULL,
	[uf_keyword] [nvarchar] (256) NOT NULL,
	[uf_operator] [int] NOT NULL,
	[uf_action] [int] NOT NULL,
	[uf_actionparam] [nvarchar] (256) NOT NULL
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

-- == Global ==
CREATE TABLE [dbo].[McGlobal] (
	[UseAv] [int] NOT NULL DEFAULT (0),
	[SpamLimit] [float] NOT NULL DEFAULT (90),
	[HamLimit] [float] NOT NULL DEFAULT (15),
	[KeepSoMailDay] [int] NOT NULL DEFAULT (30),
	[SpamoutFlag] [bit] NOT NULL DEFAULT (0),
	[KeepSmtpRLogDay] [int] NOT NULL DEFAULT (30),
	[KeepSmtpSLogDay] [int] NOT NULL DEFAULT (30),
	[KeepPop3LogDay] [int] NOT NULL DEFAULT (30),
	[KeepWebLogDay] [int] NOT NULL DEFAULT (30),
	[KeepEventLogDay] [int] NOT NULL DEFAULT (30),
	[KeepSendFailMailDay] [int] NOT NULL DEFAULT (7),
	[KeepTrashboxDay] [int] NOT NULL DEFAULT (30)
)
GO

-- == ExternalPop3 ==
CREATE TABLE [dbo].[McExtPop3] (
	[ep_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[du_id] [uniqueidentifier] NOT NULL,
	[ep_server] [nvarchar] (256) NOT NULL,
	[ep_port] [int] NOT NULL DEFAULT (110),
	[ep_account] [nvarchar] (256) NOT NULL,
	[ep_password] [nvarchar] (256) NOT NULL,
	[ep_leaveMail] [bit] NOT NULL DEFAULT (0),
	[md_id] [uniqueidentifier] NOT NULL
)
GO

CREATE TABLE [dbo].[McExtPop3Uidl] (
	[ep_id] [uniqueidentifier] NOT NULL,
	[eu_uidl] [nvarchar] (256) NOT NULL,
	CONSTRAINT [PK_McExtPop3Uidl] PRIMARY KEY ([ep_id], [eu_uidl])
)
GO

-- == Filebox ==
CREATE TABLE [dbo].[McFileBoxFile] (
	[fl_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[fb_id] [uniqueidentifier] NOT NULL,
	[fg_id] [uniqueidentifier] NOT NULL,
	[fl_name] [nvarchar] (260) NOT NULL,
	[fl_creatorName] [nvarchar] (128) NOT NULL DEFAULT (''),
	[fl_createTime] [datetime] NOT NULL
)
GO

CREATE INDEX [IX_McFileBoxFile_fb] ON [dbo].[McFileBoxFile] ([fb_id])
GO

-- == Board ==
CREATE TABLE [dbo].[McBoardFile] (
	[bf_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[fg_id] [uniqueidentifier] NOT NULL,
	[bf_name] [nvarchar] (260) NOT NULL,
	[bf_size] [bigint] NOT NULL DEFAULT (0)
)
GO

-- == Approval ==
CREATE TABLE [dbo].[ApvFile] (
	[apf_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[fg_id] [uniqueidentifier] NOT NULL,
	[bf_name] [nvarchar] (260) NOT NULL,
	[apf_owner] [nvarchar] (128) NOT NULL DEFAULT (''),
	[apf_size] [bigint] NOT NULL DEFAULT (0)
)
GO

-- == EtcTools ==
CREATE TABLE [dbo].[McBoardThread] (
	[bt_id] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[bt_title] [nvarchar] (256) NOT NULL,
	[bt_content] [nvarchar] (max) NOT NULL DEFAULT (''),
	[bt_searchText] [nvarchar] (max) NOT NULL DEFAULT ('')
)
GO

-- == Domain resources (W5) ==
-- A duplicate name among one owner's resources of a kind is refused.
CREATE UNIQUE INDEX [IX_McRsMailbox_name] ON [dbo].[McRsMailbox] ([mb_ownerId], [mb_name])
GO

CREATE UNIQUE INDEX [IX_McRsAddressBook_name] ON [dbo].[McRsAddressBook] ([ab_ownerId], [ab_name])
GO

CREATE UNIQUE INDEX [IX_McRsCalendar_name] ON [dbo].[McRsCalendar] ([c_owner_id], [c_name])
GO

CREATE TABLE [dbo].[McRsBoard] (
	[b_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[b_ownerId] [uniqueidentifier] NOT NULL,
	[b_foldername] [nvarchar] (64) NULL,
	[b_name] [nvarchar] (64) NOT NULL,
	[b_desc] [nvarchar] (256) NOT NULL DEFAULT (''),
	[b_rsType] [int] NOT NULL,
	[b_boardType] [int] NOT NULL,
	[b_flag] [int] NOT NULL DEFAULT (0),
	[b_order] [int] NOT NULL DEFAULT (0),
	[b_usedSize] [bigint] NOT NULL DEFAULT (0)
)
GO

CREATE UNIQUE INDEX [IX_McRsBoard_name] ON [dbo].[McRsBoard] ([b_ownerId], [b_name])
GO

CREATE TABLE [dbo].[McBoardSubscribe] (
	[b_id] [uniqueidentifier] NOT NULL,
	[du_id] [uniqueidentifier] NOT NULL,
	CONSTRAINT [PK_McBoardSubscribe] PRIMARY KEY ([b_id], [du_id])
)
GO

-- h_type 1: every year (h_lunar 1: by the lunar calendar); 2: on h_year only.
CREATE TABLE [dbo].[McHoliday] (
	[h_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[dm_id] [uniqueidentifier] NOT NULL,
	[h_type] [int] NOT NULL,
	[h_year] [int] NOT NULL DEFAULT (0),
	[h_month] [int] NOT NULL,
	[h_day] [int] NOT NULL,
	[h_name] [nvarchar] (128) NOT NULL,
	[h_lunar] [int] NOT NULL DEFAULT (0),
	[h_dayoff] [int] NOT NULL DEFAULT (0),
	[h_culture] [nvarchar] (16) NOT NULL
)
GO

-- A day a domain has already is refused (the holiday screen says so; its Korean list passes over it).
CREATE UNIQUE INDEX [IX_McHoliday_day] ON [dbo].[McHoliday] ([dm_id], [h_culture], [h_type], [h_year], [h_month], [h_day], [h_lunar])
GO

-- ml_list: the members' addresses, each followed by ';'. ml_flag 1: members only may send.
CREATE TABLE [dbo].[McMailingList] (
	[ml_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[dm_id] [uniqueidentifier] NOT NULL,
	[ml_mailId] [nvarchar] (64) NOT NULL,
	[ml_name] [nvarchar] (128) NOT NULL DEFAULT (''),
	[ml_list] [nvarchar] (max) NOT NULL DEFAULT (''),
	[ml_flag] [int] NOT NULL DEFAULT (0)
)
GO

CREATE UNIQUE INDEX [IX_McMailingList_mailId] ON [dbo].[McMailingList] ([dm_id], [ml_mailId])
GO

-- A domain's spam settings and message filters (dms_flag: Mcsp.SpamFilterFlag and MsgFilterFlag
-- bits). A domain without a row reads as all off.
CREATE TABLE [dbo].[McDomainSpam] (
	[dm_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[dms_flag] [int] NOT NULL DEFAULT (0),
	[dms_maxRcpt] [int] NOT NULL DEFAULT (0),
	[dms_Rbls] [nvarchar] (max) NOT NULL DEFAULT (''),
	[dms_maxMailSize] [int] NOT NULL DEFAULT (0),
	[dms_fromFilter] [nvarchar] (max) NOT NULL DEFAULT (''),
	[dms_subjectFilter] [nvarchar] (max) NOT NULL DEFAULT (''),
	[dms_bodyFilter] [nvarchar] (max) NOT NULL DEFAULT (''),
	[dms_attachFilter] [nvarchar] (max) NOT NULL DEFAULT (''),
	[dms_blockDomains] [nvarchar] (max) NOT NULL DEFAULT ('')
)
GO

CREATE TABLE [dbo].[McDomainSpamExcept] (
	[dm_id] [uniqueidentifier] NOT NULL,
	[ex_ip] [nvarchar] (64) NOT NULL,
	[ex_tag] [nvarchar] (128) NULL,
	CONSTRAINT [PK_McDomainSpamExcept] PRIMARY KEY ([dm_id], [ex_ip])
)
GO

CREATE TABLE [dbo].[McDomainSpamExcept2] (
	[dm_id] [uniqueidentifier] NOT NULL,
	[ex_domain] [nvarchar] (128) NOT NULL,
	CONSTRAINT [PK_McDomainSpamExcept2] PRIMARY KEY ([dm_id], [ex_domain])
)
GO

CREATE TABLE [dbo].[McDomainSpamNotify] (
	[dm_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[dmn_apply] [int] NOT NULL,
	[dmn_week] [int] NOT NULL,
	[dmn_timelist] [nvarchar] (256) NOT NULL,
	[dmn_fromaddr] [nvarchar] (256) NOT NULL,
	[dmn_fromname] [nvarchar] (128) NOT NULL,
	[dmn_subject] [nvarchar] (256) NOT NULL,
	[dmn_bodyhtml] [nvarchar] (max) NOT NULL,
	[dmn_linkvalidhour] [int] NOT NULL
)
GO

-- == Approval templates ==
-- A domain's approval document templates. apt_keepdays: days a document is kept, -1 for ever;
-- apt_referee: <referees><referee label id mid/></referees>; apt_apvline: the approval line's XML.
CREATE TABLE [dbo].[ApvTemplate] (
	[apt_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[dm_id] [uniqueidentifier] NOT NULL,
	[apt_code] [nvarchar] (64) NOT NULL,
	[apt_name] [nvarchar] (256) NOT NULL,
	[apt_content] [nvarchar] (max) NOT NULL DEFAULT (''),
	[apt_remark] [nvarchar] (512) NOT NULL DEFAULT (''),
	[apt_keepdays] [int] NOT NULL DEFAULT (-1),
	[apt_referee] [nvarchar] (max) NULL,
	[apt_category] [nvarchar] (128) NULL,
	[apt_apvline] [nvarchar] (max) NULL,
	[apt_apvline_flag] [int] NULL,
	[apt_flag] [int] NULL
)
GO

-- Approval documents and the persons of their lines (app_rights 1 writer, 2 approver,
-- 3 agreement), as the export reads them.
CREATE TABLE [dbo].[ApvDoc] (
	[apd_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[apd_code] [nvarchar] (64) NOT NULL,
	[apd_status] [int] NOT NULL DEFAULT (0),
	[apd_subject] [nvarchar] (512) NOT NULL DEFAULT (''),
	[apd_createdate] [datetime] NOT NULL
)
GO

CREATE TABLE [dbo].[ApvDocPerson] (
	[app_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[apd_id] [uniqueidentifier] NOT NULL,
	[app_step] [int] NOT NULL,
	[app_rights] [int] NOT NULL,
	[app_name] [nvarchar] (128) NOT NULL DEFAULT (''),
	[app_department] [nvarchar] (128) NOT NULL DEFAULT (''),
	[app_status] [int] NOT NULL DEFAULT (1),
	[app_decisiondate] [datetime] NULL,
	[app_reject] [nvarchar] (max) NULL
)
GO

CREATE VIEW [dbo].[ApvDocPerson4Report] AS
	SELECT d.apd_code, d.apd_status, d.apd_subject, d.apd_createdate, p.app_step, p.app_name, p.app_department, p.app_status, p.app_decisiondate, p.app_reject, p.app_rights
		FROM dbo.ApvDoc d INNER JOIN dbo.ApvDocPerson p ON d.apd_id = p.apd_id
GO

-- == Send permission ==
-- Long settings (McGlobalConfig holds 260 characters).
CREATE TABLE [dbo].[McGlobalConfig2] (
	[gc_attrname] [nvarchar] (40) NOT NULL PRIMARY KEY,
	[gc_attrvalue] [nvarchar] (max) NULL
)
GO

-- A confirmer (cr_id: the confirmer's du_id) and the senders whose mail he confirms.
CREATE TABLE [dbo].[PsConfirmRule] (
	[cr_id] [uniqueidentifier] NOT NULL,
	[dm_id] [uniqueidentifier] NOT NULL,
	[cr_name] [nvarchar] (256) NOT NULL DEFAULT (''),
	[cr_flag] [int] NOT NULL DEFAULT (0)
)
GO

CREATE UNIQUE INDEX [IX_PsConfirmRule] ON [dbo].[PsConfirmRule] ([cr_id])
GO

CREATE TABLE [dbo].[PsConfirmRuleSender] (
	[cr_id] [uniqueidentifier] NOT NULL,
	[cr_senderid] [uniqueidentifier] NOT NULL,
	[cr_sendername] [nvarchar] (256) NOT NULL
)
GO

CREATE UNIQUE INDEX [IX_PsConfirmRuleSender] ON [dbo].[PsConfirmRuleSender] ([cr_senderid])
GO

-- A held message (cl_flag 0 waiting, 1 confirmed, 2 rejected, 3 confirmed automatically), its
-- .eml in the filebox (cl_fl_id), and its queued copies, one per recipient (PsConfirmListMsg).
CREATE TABLE [dbo].[PsConfirmList] (
	[cl_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[cl_rulerid] [uniqueidentifier] NOT NULL,
	[cl_senderid] [uniqueidentifier] NOT NULL,
	[cl_fl_id] [uniqueidentifier] NULL,
	[cl_from] [nvarchar] (256) NOT NULL DEFAULT (''),
	[cl_to] [nvarchar] (512) NOT NULL DEFAULT (''),
	[cl_searchto] [nvarchar] (max) NOT NULL DEFAULT (''),
	[cl_subject] [nvarchar] (512) NOT NULL DEFAULT (''),
	[cl_date] [datetime] NOT NULL,
	[cl_flag] [int] NOT NULL DEFAULT (0),
	[cl_confirmdate] [datetime] NULL,
	[cl_count] [int] NOT NULL DEFAULT (1)
)
GO

CREATE TABLE [dbo].[PsConfirmListMsg] (
	[cl_id] [uniqueidentifier] NOT NULL,
	[cm_msgid] [uniqueidentifier] NOT NULL,
	[cm_to] [nvarchar] (256) NOT NULL,
	[mrr_id] [uniqueidentifier] NULL
)
GO

-- The sending service's queue: sq_flag 32 held for confirmation, 64 confirmed.
CREATE TABLE [dbo].[McSmtpsMsgQueue] (
	[sq_msgid] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[sq_to] [nvarchar] (256) NOT NULL DEFAULT (''),
	[sq_flag] [int] NOT NULL DEFAULT (0),
	[ss_id] [uniqueidentifier] NULL
)
GO

-- Read receipts of sent mail: mrr_sendstatus 8 when sending was refused.
CREATE TABLE [dbo].[McMailboxRr] (
	[mrr_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[mrr_sendstatus] [int] NOT NULL DEFAULT (0)
)
GO

-- == Logs (written by the services; the console reads them a page at a time) ==
CREATE TABLE [dbo].[McSmtprLog] (
	[sl_id] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY,
	[sl_sessionid] [uniqueidentifier] NOT NULL,
	[sl_btime] [datetime] NOT NULL,
	[sl_etime] [datetime] NOT NULL,
	[sl_clientip] [nvarchar] (40) NOT NULL,
	[sl_fromaddr] [nvarchar] (256) NOT NULL DEFAULT (''),
	[sl_toaddr] [nvarchar] (1024) NOT NULL DEFAULT (''),
	[sl_spamtype] [int] NOT NULL DEFAULT (0),
	[sl_msgsize] [bigint] NOT NULL DEFAULT (0),
	[sl_toaddrcount] [int] NOT NULL DEFAULT (0),
	[sl_relaycount] [int] NOT NULL DEFAULT (0),
	[sl_recvbytes] [int] NOT NULL DEFAULT (0),
	[sl_relaybytes] [int] NOT NULL DEFAULT (0),
	[sl_auth] [int] NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[McSmtpsLog] (
	[sl_id] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY,
	[sl_sessionid] [uniqueidentifier] NOT NULL,
	[sl_time] [datetime] NOT NULL,
	[sl_from] [nvarchar] (256) NOT NULL DEFAULT (''),
	[sl_to] [nvarchar] (256) NOT NULL DEFAULT (''),
	[sl_errtype] [int] NOT NULL DEFAULT (0),
	[sl_errmsg] [nvarchar] (512) NULL,
	[sl_from_domain] [nvarchar] (128) NOT NULL DEFAULT (''),
	[sl_to_domain] [nvarchar] (128) NOT NULL DEFAULT (''),
	[sl_errcode] [int] NOT NULL DEFAULT (0),
	[sl_bytes] [int] NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[McPop3Log] (
	[sl_id] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY,
	[sl_sessionid] [uniqueidentifier] NOT NULL,
	[sl_btime] [datetime] NOT NULL,
	[sl_etime] [datetime] NOT NULL,
	[sl_clientip] [nvarchar] (40) NOT NULL,
	[sl_user] [nvarchar] (128) NOT NULL DEFAULT (''),
	[sl_errcode] [int] NOT NULL DEFAULT (0),
	[sl_sendcount] [int] NOT NULL DEFAULT (0),
	[sl_sendbytes] [int] NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[McImapLog] (
	[sl_id] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY,
	[sl_sessionid] [uniqueidentifier] NOT NULL,
	[sl_btime] [datetime] NOT NULL,
	[sl_etime] [datetime] NOT NULL,
	[sl_clientip] [nvarchar] (40) NOT NULL,
	[sl_user] [nvarchar] (128) NOT NULL DEFAULT (''),
	[sl_errcode] [int] NOT NULL DEFAULT (0),
	[sl_sendcount] [int] NOT NULL DEFAULT (0),
	[sl_sendbytes] [int] NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[McWebAccessLog] (
	[wl_id] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY,
	[wl_time] [datetime] NOT NULL DEFAULT (GETDATE()),
	[wl_domain] [uniqueidentifier] NULL,
	[wl_ip] [nvarchar] (40) NOT NULL,
	[wl_loginaddr] [nvarchar] (128) NOT NULL,
	[wl_operation] [int] NOT NULL
)
GO

CREATE TABLE [dbo].[McFileboxLog] (
	[fl_id] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY,
	[fl_time] [datetime] NOT NULL DEFAULT (GETDATE()),
	[fl_domain] [uniqueidentifier] NULL,
	[fl_ip] [nvarchar] (40) NOT NULL,
	[fl_owner] [nvarchar] (128) NOT NULL,
	[fl_desc] [nvarchar] (512) NULL
)
GO

-- == Locked users, web access logons, last logons ==
-- uc_type: 1 SMTP receive, 2 POP3, 3 IMAP; svr_id is the service's id (sr_id, p3_id, im_id).
CREATE TABLE [dbo].[McServerUserLock] (
	[svr_id] [uniqueidentifier] NOT NULL,
	[uc_type] [int] NOT NULL,
	[uc_email] [nvarchar] (128) NOT NULL,
	[uc_ip] [nvarchar] (40) NOT NULL,
	[uc_failcount] [int] NOT NULL DEFAULT (0),
	[uc_locktime] [datetime] NOT NULL DEFAULT (GETDATE())
)
GO

CREATE TABLE [dbo].[McServerCmdQueue] (
	[cq_id] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY,
	[svr_id] [uniqueidentifier] NOT NULL,
	[cq_command] [nvarchar] (64) NOT NULL,
	[cq_param] [nvarchar] (1024) NULL,
	[cq_time] [datetime] NOT NULL DEFAULT (GETDATE())
)
GO

CREATE TABLE [dbo].[McWebAccessLock] (
	[wlk_id] [int] IDENTITY (1, 1) NOT NULL PRIMARY KEY,
	[wlk_email] [nvarchar] (128) NOT NULL,
	[wlk_ip] [nvarchar] (40) NOT NULL,
	[wlk_failcount] [int] NOT NULL DEFAULT (0),
	[wlk_locked] [int] NOT NULL DEFAULT (0),
	[wlk_time] [datetime] NOT NULL DEFAULT (GETDATE())
)
GO

CREATE TABLE [dbo].[McWebLoginUser] (
	[au_email] [nvarchar] (128) NOT NULL,
	[au_appname] [nvarchar] (64) NOT NULL,
	[au_ip] [nvarchar] (40) NULL,
	[au_logintime] [datetime] NOT NULL DEFAULT (GETDATE()),
	PRIMARY KEY ([au_email], [au_appname])
)
GO

CREATE TABLE [dbo].[McLoginInfo] (
	[du_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[li_smtp_ip] [nvarchar] (40) NULL,
	[li_smtp_lat] [datetime] NULL,
	[li_pop3_ip] [nvarchar] (40) NULL,
	[li_pop3_lat] [datetime] NULL,
	[li_imap_ip] [nvarchar] (40) NULL,
	[li_imap_lat] [datetime] NULL,
	[li_web_ip] [nvarchar] (40) NULL,
	[li_web_lat] [datetime] NULL
)
GO

-- Domestic IPv4 ranges, the addresses as numbers.
CREATE TABLE [dbo].[McIp4Domestic] (
	[mi_sno] [bigint] NOT NULL,
	[mi_eno] [bigint] NOT NULL
)
GO

CREATE TABLE [dbo].[McIp4DomesticUserDefined] (
	[mi_sno] [bigint] NOT NULL,
	[mi_eno] [bigint] NOT NULL,
	[mi_snoip] [nvarchar] (40) NOT NULL DEFAULT (''),
	[mi_enoip] [nvarchar] (40) NOT NULL DEFAULT ('')
)
GO

-- == Resource access (W3) ==
-- An access group's access to a resource (mailbox, address book, calendar, board,
-- organization chart): accessFlag holds the resource's access bits.
CREATE TABLE [dbo].[McResourceAccessGroup] (
	[ag_id] [uniqueidentifier] NOT NULL,
	[resourceId] [uniqueidentifier] NOT NULL,
	[accessFlag] [int] NOT NULL,
	CONSTRAINT [PK_McResourceAccessGroup] PRIMARY KEY ([ag_id], [resourceId])
)
GO

-- == Mailer (W14): the SMTP services' settings ==
-- The Mailer's SMTP receive and send services read their settings here (name, value).
CREATE TABLE [dbo].[SmtpConfig] (
	[s_attr_name] [nvarchar] (80) NOT NULL PRIMARY KEY,
	[s_attr_value] [nvarchar] (520) NULL
)
GO

-- Connections the send service opens to one domain at most, and its time-out there, where
-- they differ from SmtpConfig's MaxDomainConn and MaxTimeoutSec.
CREATE TABLE [dbo].[MaxDomainConn] (
	[m_domain] [nvarchar] (64) NOT NULL PRIMARY KEY,
	[m_maxconn] [int] NOT NULL
)
GO

CREATE TABLE [dbo].[MaxDomainTimeout] (
	[m_domain] [nvarchar] (64) NOT NULL PRIMARY KEY,
	[m_timeout] [int] NOT NULL
)
GO
-- (end of the Mailer's tables, W14)

-- == Spam-out, antivirus and RTDS (W10) ==
-- The spam-out engine's messages: mm_mode 1 spam, 2 unsure, 3 learned as spam, 4 learned as ham.
CREATE TABLE [dbo].[McSpamoutMsg] (
	[mm_id] [uniqueidentifier] NOT NULL PRIMARY KEY,
	[fg_id] [uniqueidentifier] NOT NULL,
	[mm_mode] [int] NOT NULL,
	[mm_rsTime] [datetime] NOT NULL,
	[mm_fromAddr] [nvarchar] (256) NOT NULL DEFAULT (''),
	[mm_toAddr] [nvarchar] (256) NOT NULL DEFAULT (''),
	[mm_subject] [nvarchar] (512) NOT NULL DEFAULT (''),
	[mm_size] [int] NOT NULL DEFAULT (0),
	[mm_prob] [float] NOT NULL DEFAULT (0),
	[mm_classifier] [nvarchar] (32) NOT NULL DEFAULT (''),
	[mm_learned] [int] NOT NULL DEFAULT (0)
)
GO

CREATE TABLE [dbo].[McSpamoutCorpus] (
	[so_userid] [uniqueidentifier] NOT NULL,
	[so_word] [nvarchar] (256) NOT NULL,
	[so_ham] [int] NOT NULL DEFAULT (0),
	[so_spam] [int] NOT NULL DEFAULT (0),
	CONSTRAINT [PK_McSpamoutCorpus] PRIMARY KEY ([so_userid], [so_word])
)
GO

-- IPs the services block (bi_category 1 SMTP, 2 POP3, 3 IMAP).
CREATE TABLE [dbo].[McBlockedIP] (
	[bi_ip] [nvarchar] (40) NOT NULL PRIMARY KEY,
	[bi_blocktime] [datetime] NOT NULL,
	[bi_lastblocktime] [datetime] NOT NULL,
	[bi_category] [int] NOT NULL,
	[bi_blockcount] [int] NOT NULL DEFAULT (1),
	[bi_desc] [nvarchar] (256) NOT NULL DEFAULT ('')
)
GO

-- == Mobile ==
-- The sync keys of users' mobile devices (one row per device and folder), kept by the sync service.
CREATE TABLE [dbo].[AsSyncKeyCache] (
	[du_id] [uniqueidentifier] NOT NULL,
	[sc_deviceid] [nvarchar] (64) NOT NULL,
	[sc_devicetype] [nvarchar] (64) NOT NULL DEFAULT (''),
	[sc_collectionid] [nvarchar] (64) NOT NULL DEFAULT (''),
	[sc_synckey] [nvarchar] (64) NOT NULL DEFAULT (''),
	[sc_synctime] [datetime] NOT NULL
)
GO
