<%@ Control Language="C#" Inherits="MailServer_Intranet" %>
<%-- Hosted by SmtprConfig.aspx, Pop3Config.aspx and ImapConfig.aspx where web.config's IntranetZone
     is true: the intranet's addresses; Add opens IpExcept.aspx, whose entry comes back to the page
     as the AJAX request "Intranet|0|text|value". --%>
<asp:CheckBox ID="ApplyCheckBox" runat="server" Text="Treat these addresses as the intranet" /><br />
<asp:Label ID="DescLabel1" runat="server" /> <asp:Label ID="DescLabel2" runat="server" /><br />
<asp:ListBox ID="IntranetListBox" runat="server" Rows="6" Width="260px" />
<input type="button" value="Add..." onclick="IpExcept_Open('Intranet', '0', '')" />
<asp:Button ID="RemoveButton" runat="server" Text="Remove" OnClick="RemoveButton_Click" CausesValidation="false" />
