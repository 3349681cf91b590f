<%@ Control Language="C#" Inherits="Navigator" %>
<%@ Register TagPrefix="mc" TagName="MainTreeView" Src="~/Navigator/MainTreeView.ascx" %>
<mc:MainTreeView ID="MainTreeView" runat="server" />
