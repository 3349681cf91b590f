<%@ Page Language="C#" Inherits="Campaign_Report_ErrLogList" %>
<!DOCTYPE html>
<html>
<head>
    <title>Send attempts</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Failed attempts</h3>
        <telerik:RadGrid ID="LogGrid" runat="server" AutoGenerateColumns="false" OnNeedDataSource="LogGrid_NeedDataSource">
            <MasterTableView NoMasterRecordsText="No failed attempts.">
                <Columns>
                    <telerik:GridTemplateColumn HeaderText="Error"><ItemTemplate><%# GetErrorType((int)Eval("sld_errtype")) %></ItemTemplate></telerik:GridTemplateColumn>
                    <telerik:GridBoundColumn DataField="sld_errcode" HeaderText="Code" />
                    <telerik:GridBoundColumn DataField="sld_errmsg" HeaderText="Message" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
    </form>
</body>
</html>
