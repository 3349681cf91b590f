<%@ Control Language="C#" Inherits="Navigator_MainTreeView" %>
<telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
<telerik:RadTreeView ID="MainTreeView" runat="server" AllowNodeEditing="true" OnNodeEdit="MainTreeView_NodeEdit" OnClientNodeClicked="MainTreeView_NodeClicked" OnClientContextMenu="MainTreeView_ContextMenu" />
<%-- Context menus of the campaign tree, opened on a node's right click; the items' values are the commands sent by ajaxRequest. --%>
<telerik:RadContextMenu ID="Campaign2RootMenu" runat="server" OnClientItemClicked="MainTreeView_MenuItemClicked">
    <Items>
        <telerik:RadMenuItem Text="New campaign" Value="NewCampaign" />
        <telerik:RadMenuItem Text="New folder" Value="NewFolder" />
        <telerik:RadMenuItem Text="New secure mail" Value="NewSecureMail" />
        <telerik:RadMenuItem Text="Refresh" Value="RefreshCampaign" />
    </Items>
</telerik:RadContextMenu>
<telerik:RadContextMenu ID="SecureContextMenu" runat="server" OnClientItemClicked="MainTreeView_MenuItemClicked">
    <Items>
        <telerik:RadMenuItem Text="New campaign" Value="NewCampaign" />
        <telerik:RadMenuItem Text="New folder" Value="NewFolder" />
        <telerik:RadMenuItem Text="Copy" Value="CopyCampaign" />
        <telerik:RadMenuItem Text="Delete" Value="DeleteCampaign" />
        <telerik:RadMenuItem Text="Refresh" Value="RefreshCampaign" />
        <telerik:RadMenuItem Text="Copy secure mail" Value="CopySecureMail" />
    </Items>
</telerik:RadContextMenu>
<telerik:RadContextMenu ID="Folder2ContextMenu" runat="server" OnClientItemClicked="MainTreeView_MenuItemClicked">
    <Items>
        <telerik:RadMenuItem Text="New campaign" Value="NewCampaign" />
        <telerik:RadMenuItem Text="New folder" Value="NewFolder" />
        <telerik:RadMenuItem Text="New secure mail" Value="NewSecureMail" />
        <telerik:RadMenuItem Text="Delete" Value="DeleteCampaign" />
        <telerik:RadMenuItem Text="Refresh" Value="RefreshCampaign" />
    </Items>
</telerik:RadContextMenu>
<script type="text/javascript">
    // A node's category gives the Mailer screen, opened in the content pane.
    var MainTreeView_Pages = {
        'SendRoot': 'Campaign/Send/CampaignList.aspx?folder=', 'SendFolder': 'Campaign/Send/CampaignList.aspx?folder=',
        'UserSendRoot': 'Campaign/Send/CampaignList.aspx?folder=', 'RelayRoot': 'Campaign/Send/CampaignList.aspx?folder=',
        'RelayFolder': 'Campaign/Send/CampaignList.aspx?folder=',
        'Send': 'Campaign/Send/SendProperties.aspx?campaign=', 'Secure': 'Campaign/Send/SecureMail.aspx?campaign=',
        'Relay': 'Campaign/Relay/SendProperties.aspx?campaign=', 'BasicRelay': 'Campaign/Relay/SendProperties.aspx?campaign=',
        'AddrBookList': 'AddrBook/Default.aspx', 'TemplateList': 'Template/Default.aspx',
        'Image': 'Media/ImageManager/Default.aspx', 'Image4User': 'Media/ImageManager/Default.aspx?type=user',
        'LoginUser': 'LoginUser/Default.aspx', 'System': 'System/Default.aspx',
        'Receive_Config': 'System/SmtprConfig.aspx', 'Send_Config': 'System/SmtpsConfig.aspx',
        'Domain_Config': 'System/DomainConfig.aspx', 'Dkim_Config': 'System/DkimConfig.aspx'
    };
    function MainTreeView_NodeClicked(sender, args) {
        var node = args.get_node(), page = MainTreeView_Pages[node.get_category()];
        if (!page)
            return;
        if (page.charAt(page.length - 1) == '=')
            page += node.get_value();
        $find('ContentPane').set_contentUrl('<%= ResolveUrl("~/") %>' + page);
    }
    // The context menu of a node's category: the roots', a folder's, a campaign's.
    var MainTreeView_Menus = {
        'SendRoot': '<%= Campaign2RootMenu.ClientID %>', 'RelayRoot': '<%= Campaign2RootMenu.ClientID %>',
        'UserSendRoot': '<%= Campaign2RootMenu.ClientID %>',
        'SendFolder': '<%= Folder2ContextMenu.ClientID %>', 'RelayFolder': '<%= Folder2ContextMenu.ClientID %>',
        'Send': '<%= SecureContextMenu.ClientID %>', 'Relay': '<%= SecureContextMenu.ClientID %>',
        'BasicRelay': '<%= SecureContextMenu.ClientID %>', 'Secure': '<%= SecureContextMenu.ClientID %>'
    };
    function MainTreeView_ContextMenu(sender, args) {
        var menu = MainTreeView_Menus[args.get_node().get_category()];
        if (!menu)
            return;
        args.get_domEvent().preventDefault();
        $find(menu).show(args.get_domEvent());
    }
    function MainTreeView_MenuItemClicked(sender, args) {
        $find('<%= RadAjaxManager1.ClientID %>').ajaxRequest(args.get_item().get_value());
    }
    function ScrollTo() {
        var selected = document.querySelector('#<%= MainTreeView.ClientID %> a.rtSelected');
        if (selected)
            selected.scrollIntoView();
    }
</script>
