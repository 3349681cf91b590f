<%@ Control Language="C#" Inherits="Campaign_Control_HeloDomain" %>
HELO domain <asp:TextBox ID="NameTextBox" runat="server" MaxLength="255" />
