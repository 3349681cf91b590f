<%@ WebHandler Language="C#" Class="Campaign_Report_Export" %>
