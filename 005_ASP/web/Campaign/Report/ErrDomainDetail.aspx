<%@ Page Language="C#" Inherits="Campaign_Report_ErrDomainDetail" %>
<!DOCTYPE html>
<html>
<head>
    <title>Errors of a domain</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Errors of <asp:Label ID="DomainLabel" runat="server" /></h3>
        <asp:HyperLink ID="ExportLink" runat="server" Text="Export" />
        <telerik:RadGrid ID="ErrorGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="ErrorGrid_NeedDataSource">
            <MasterTableView NoMasterRecordsText="No errors.">
                <Columns>
                    <telerik:GridBoundColumn DataField="sl_time" HeaderText="Time" />
                    <telerik:GridBoundColumn DataField="sl_to" HeaderText="To" />
                    <telerik:GridTemplateColumn HeaderText="Error"><ItemTemplate><%# GetErrorType((int)Eval("sld_errtype")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="sld_errcode" HeaderText="Code" />
                    <telerik:GridBoundColumn DataField="sld_errmsg" HeaderText="Message" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
