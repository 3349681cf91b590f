-- Seed rows of a new database (split at GO).

-- == System ==
INSERT INTO dbo.McGlobalConfig (gc_attrname, gc_attrvalue) VALUES (N'SchemaVersion', N'756')
GO

-- == SysAdmin ==
-- The first system administrator; the README gives the initial password.
INSERT INTO dbo.McSystemAdmin (sa_id, sa_pwd, sa_name) VALUES (N'sa', N'admin', N'System administrator')
GO

-- == Global ==
-- The one row of the mail server's settings; the antivirus is off.
INSERT INTO dbo.McGlobal (UseAv) VALUES (0)
GO

-- == Mailer ==
-- The campaign tree's roots (send, relay) and the send root's folder of the login users' own folders.
INSERT INTO dbo.CampaignTree (c_id, ct_parent, ct_name, ct_type) VALUES ('9AA77C74-AC8B-4028-9D7E-54AF0E5D8D13', '00000000-0000-0000-0000-000000000000', N'Send campaigns', 1)
GO

INSERT INTO dbo.CampaignTree (c_id, ct_parent, ct_name, ct_type) VALUES ('860D135E-4BB9-4FCB-97A4-53FDC420ED47', '00000000-0000-0000-0000-000000000000', N'Relay campaigns', 1)
GO

INSERT INTO dbo.CampaignTree (c_id, ct_parent, ct_name, ct_type) VALUES ('421C2F8E-8B77-402E-9063-9906A190FEF9', '9AA77C74-AC8B-4028-9D7E-54AF0E5D8D13', N'User folders', 1)
GO

-- The Mailer's login user of the first system administrator (type 1: administrator; in use).
INSERT INTO dbo.LoginUser (lu_id, lu_name, lu_pwd, lu_type, lu_status, lu_desc) VALUES (NEWID(), N'sa|sa', N'', 1, 1, N'')
GO

-- == Send permission ==
-- Off, 30 days kept, no filter, no reject mail.
INSERT INTO dbo.McGlobalConfig (gc_attrname, gc_attrvalue) VALUES (N'PermitSendApply', N'false'), (N'PermitSendRetainDays', N'30'), (N'PermitSendFilterFlag', N'0'), (N'PermitSendRejectMailApply', N'false'), (N'PermitSendRejectMailFromAddr', N''), (N'PermitSendRejectMailFromName', N''), (N'PermitSendRejectMailSubject', N''), (N'PermitSendAutoApvWaitMin', N'60')
GO

-- == Mailer (W14): the SMTP services' settings ==
-- Listening on every address at port 25, anonymous senders, no address refused, logs kept 30 days;
-- sending with 5 connections and 60 seconds to a domain.
INSERT INTO dbo.SmtpConfig (s_attr_name, s_attr_value) VALUES (N'ServerIP', N''), (N'ServerPort', N'25'), (N'AuthType', N'1'), (N'AuthLoginId', N''), (N'AuthLoginPwd', N''), (N'Listen', N'0'), (N'ListenDenyIPs', N''), (N'ListenAllowIPs', N''), (N'KeepLogDay', N'30'), (N'GlobalHostName', N''), (N'UseStartTLS', N'false'), (N'MaxDomainConn', N'5'), (N'MaxTimeoutSec', N'60')
GO
-- The relay campaigns' logs are kept 30 days.
INSERT INTO dbo.GlobalConfig (gc_attrname, gc_attrvalue) VALUES (N'RelayCampaignKeepLogDay', N'30')
GO
-- (end of the Mailer's SMTP settings, W14)

-- == Mail-server services (W7) ==
-- One of each service, as the product's setup registers them; their settings take the columns'
-- defaults.
INSERT INTO dbo.McSmtpR (sr_id, sr_name) VALUES (NEWID(), N'SMTPR')
GO
INSERT INTO dbo.McSmtpS (ss_id, ss_name) VALUES (NEWID(), N'SMTPS')
GO
INSERT INTO dbo.McPop3 (p3_id, p3_name) VALUES (NEWID(), N'POP3')
GO
INSERT INTO dbo.McImap (im_id, im_name) VALUES (NEWID(), N'IMAP')
GO
-- The settings the configuration pages read as numbers.
INSERT INTO dbo.McGlobalConfig (gc_attrname, gc_attrvalue) VALUES (N'MassMailAttachRetainDays', N'30'), (N'ProtectServer', N'0'), (N'ProtectServerSendQueueThreshold', N'1024'), (N'RemoveAllMsgRetainDays', N'0'), (N'ServiceNoLoginDays', N'90'), (N'MajServerIP', N'127.0.0.1'), (N'MajListenPort', N'7025'), (N'MajIPFilter', N''), (N'MajSendFlag', N'0'), (N'MajRecvFlag', N'0'), (N'MajSaveFolder', N''), (N'MajLogRetainDays', N'90'), (N'MajMsgRetainDays', N'365'), (N'MajEdbCacheMB', N'256'), (N'MajCurrentChange', N'0')
GO

-- == Licence and updates ==
-- The maker's licence server (activation) and update server (new versions); on this machine the
-- stand-in stubs/MakerServers.
INSERT INTO dbo.McGlobalConfig (gc_attrname, gc_attrvalue) VALUES (N'ActivationUrl', N'http://127.0.0.1:19980/activate'), (N'NewVersionUrl', N'http://127.0.0.1:19980/version')
GO
