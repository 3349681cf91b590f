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

-- == Send permission ==
-- Off, 30 days kept, no filter, no reject mail.
INSERT INTO dbo.McGlobalConfig (gc_attrname, gc_attrvalue) VALUES (N'PermitSendApply', N'false'), (N'PermitSendRetainDays', N'30'), (N'PermitSendFilterFlag', N'0'), (N'PermitSendRejectMailApply', N'false'), (N'PermitSendRejectMailFromAddr', N''), (N'PermitSendRejectMailFromName', N''), (N'PermitSendRejectMailSubject', N''), (N'PermitSendAutoApvWaitMin', N'60')
GO
