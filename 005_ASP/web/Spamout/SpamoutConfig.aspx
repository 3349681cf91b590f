<%@ Page Language="C#" Inherits="Spamout_SpamoutConfig" %>
<!DOCTYPE html>
<html>
<head>
    <title>Spam-out</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Spam-out</h3>
        <telerik:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <Tabs>
                <telerik:RadTab Text="Settings" />
                <telerik:RadTab Text="Corpus" />
                <telerik:RadTab Text="Engine" />
            </Tabs>
        </telerik:RadTabStrip>
        <telerik:RadMultiPage ID="RadMultiPage1" runat="server" SelectedIndex="0">
            <telerik:RadPageView ID="SettingsView" runat="server">
                Spam limit: <asp:TextBox ID="SpamLimitTextBox" runat="server" Columns="6" /><br />
                Ham limit: <asp:TextBox ID="HamLimitTextBox" runat="server" Columns="6" Enabled="false" /><br />
                Days kept: <asp:TextBox ID="KeepDayTextBox" runat="server" Columns="6" /><br />
                <telerik:RadButton ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
            </telerik:RadPageView>
            <telerik:RadPageView ID="CorpusView" runat="server">
                Learned mail: <asp:Label ID="TotalCountLabel" runat="server" />
                (spam <asp:Label ID="SpamCountLabel" runat="server" />, ham <asp:Label ID="HamCountLabel" runat="server" />,
                ham/spam <asp:Label ID="HamCountRateLabel" runat="server" />)<br />
                Words: <asp:Label ID="WordCountLabel" runat="server" /><br />
                <telerik:RadButton ID="RefreshCorpusButton" runat="server" Text="Refresh" OnClick="RefreshCorpusButton_Click" />
                <telerik:RadButton ID="RebuildCorpusButton" runat="server" Text="Rebuild corpus" OnClick="RebuildCorpusButton_Click" OnClientClick="return confirm('Delete the corpus and learn every mail again?');" />
            </telerik:RadPageView>
            <telerik:RadPageView ID="EngineView" runat="server">
                Engine version: <asp:Label ID="EngineVersionLabel" runat="server" /><br />
                Corpus version: <asp:Label ID="CorpusVersionLabel" runat="server" />
            </telerik:RadPageView>
        </telerik:RadMultiPage>
    </form>
</body>
</html>
