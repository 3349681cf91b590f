<%@ WebHandler Language="C#" Class="WebTempDownload" %>
