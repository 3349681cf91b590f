<%@ Control Language="C#" Inherits="System_Control_NetBind" %>
<%-- SMTP receive settings: the address and port the service listens on. --%>
<asp:RadioButton ID="AllowAllRadio" runat="server" GroupName="NetBind" Text="All addresses" />
<asp:RadioButton ID="AllowIPRadio" runat="server" GroupName="NetBind" Text="This address" />
<asp:TextBox ID="IPTextBox" runat="server" MaxLength="64" /><br />
Port <asp:TextBox ID="PortTextBox" runat="server" Columns="6" />
