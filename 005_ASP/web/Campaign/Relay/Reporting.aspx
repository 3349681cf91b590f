<%@ Page Language="C#" Inherits="Campaign_Send_Reporting" %>
<!DOCTYPE html>
<html>
<head>
    <title>Reports</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>Reports</h3>
        <ul>
            <li><a href="../Report/Summary.aspx?campaign=<%= _campaignId %>">Summary</a></li>
            <li><a href="../Report/SendPerDay.aspx?campaign=<%= _campaignId %>">Sends per day</a></li>
            <li><a href="../Report/SendPerHour.aspx?campaign=<%= _campaignId %>">Sends per hour</a></li>
            <li><a href="../Report/SendPerDomain.aspx?campaign=<%= _campaignId %>">Sends per domain</a></li>
            <li><a href="../Report/ErrorDomain.aspx?campaign=<%= _campaignId %>">Errors per domain</a></li>
            <li><a href="../Report/ErrorEmail.aspx?campaign=<%= _campaignId %>">Errors per address</a></li>
            <li><a href="../Report/LinkClick.aspx?campaign=<%= _campaignId %>">Link clicks</a></li>
            <li><a href="../Report/LogList.aspx?campaign=<%= _campaignId %>">Send log</a></li>
            <li><a href="../Report/SendQueueList.aspx?campaign=<%= _campaignId %>">Send queue</a></li>
        </ul>
    </form>
</body>
</html>
