<%@ Control Language="C#" Inherits="Help_HelpLinkButtonControl" %>
<a href="<%= helpUrl %>" target="_blank" title="Help">?</a>
<asp:PlaceHolder ID="HelpLinkButton" runat="server"><a href="<%= helpUrl %>" target="_blank">Help</a></asp:PlaceHolder>
