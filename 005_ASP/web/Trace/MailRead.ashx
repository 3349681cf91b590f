<%@ WebHandler Language="C#" Class="Trace_MailRead" %>
