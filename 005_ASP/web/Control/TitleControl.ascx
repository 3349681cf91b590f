<%@ Control Language="C#" Inherits="Control_TitleControl" %>
<h3><asp:Image ID="TitleImage" runat="server" Visible="false" /> <asp:Label ID="TitleLabel" runat="server" /></h3>
