<%@ Page Language="C#" Inherits="Campaign_Send_Targeting" %>
