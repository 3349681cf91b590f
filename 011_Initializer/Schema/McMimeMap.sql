-- Content types by file extension (split at GO).
INSERT INTO dbo.McMimeMap (mm_ext, mm_type) VALUES
	(N'txt', N'text/plain'), (N'htm', N'text/html'), (N'html', N'text/html'), (N'css', N'text/css'),
	(N'xml', N'text/xml'), (N'csv', N'text/csv'), (N'eml', N'message/rfc822'), (N'ics', N'text/calendar'),
	(N'vcf', N'text/x-vcard'), (N'gif', N'image/gif'), (N'jpg', N'image/jpeg'), (N'jpeg', N'image/jpeg'),
	(N'png', N'image/png'), (N'bmp', N'image/bmp'), (N'pdf', N'application/pdf'), (N'zip', N'application/zip'),
	(N'doc', N'application/msword'), (N'xls', N'application/vnd.ms-excel'), (N'ppt', N'application/vnd.ms-powerpoint'),
	(N'docx', N'application/vnd.openxmlformats-officedocument.wordprocessingml.document'),
	(N'xlsx', N'application/vnd.openxmlformats-officedocument.spreadsheetml.sheet'),
	(N'hwp', N'application/x-hwp'), (N'exe', N'application/octet-stream')
GO
