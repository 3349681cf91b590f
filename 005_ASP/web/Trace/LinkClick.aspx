<%@ Page Language="C#" Inherits="Trace_LinkClick" %>
