<%@ Page Language="C#" Inherits="Trace_RecvDeniedEx" %>
<!DOCTYPE html>
<html>
<head><title>수신거부</title></head>
<body>
    <p><%: Email %> 주소로는 이 메일이 더 이상 발송되지 않습니다.</p>
</body>
</html>
