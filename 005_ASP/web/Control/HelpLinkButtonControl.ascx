<%@ Control Language="C#" Inherits="Control_HelpLinkButtonControl" %>
<a href="<%= helpUrl %>" target="_blank" title="Help">?</a>
<asp:PlaceHolder ID="HekpLinkButton" runat="server"><a href="<%= helpUrl %>" target="_blank">Help</a></asp:PlaceHolder>
