<%@ Control Language="C#" Inherits="Campaign_Control_Dkim" %>
<asp:CheckBox ID="ApplyCheckBox" runat="server" Text="Sign with DKIM" /> <asp:DropDownList ID="DkimList" runat="server" />
