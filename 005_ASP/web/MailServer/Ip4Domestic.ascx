<%@ Control Language="C#" Inherits="MailServer_Ip4Domestic" %>
<%-- Hosted by MtConfig.aspx: address ranges counted as domestic besides the built-in ones; Add opens
     IpExcept.aspx?select=range, whose range comes back to the page as the AJAX request
     "Ip4Domestic|first|last". --%>
<asp:ListBox ID="IpListBox" runat="server" Rows="6" Width="260px" />
<input type="button" value="Add..." onclick="IpExcept_Open('Ip4Domestic', '', 'range')" />
<asp:Button ID="RemoveButton" runat="server" Text="Remove" OnClick="RemoveButton_Click" CausesValidation="false" />
