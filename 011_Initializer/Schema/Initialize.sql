-- Seed rows of a new database (split at GO).

-- == System ==
INSERT INTO dbo.McGlobalConfig (gc_attrname, gc_attrvalue) VALUES (N'SchemaVersion', N'756')
GO
