<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DashBoard.aspx.cs" Inherits="LANRERIA.Dashboard" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>LANRERIA - Dashboard</title>
    <style>
        table.dash { border-collapse: collapse; margin-bottom: 1em; }
        table.dash th, table.dash td { border: 1px solid #ccc; padding: 2px 6px; text-align: left; }
        .bar { display: inline-block; height: 10px; margin-left: 6px; background: #4a7ebb; }
    </style>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePageMethods="true" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server">
            <ContentTemplate>
                <asp:Label ID="Label1" runat="server" Text="Year" AssociatedControlID="ddlYear" />
                <asp:DropDownList ID="ddlYear" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlYear_SelectedIndexChanged" />
                <asp:Label ID="Label2" runat="server" Text="Month" AssociatedControlID="ddlMonth" />
                <asp:DropDownList ID="ddlMonth" runat="server" />
                <asp:Label ID="Label3" runat="server" Text="Country" AssociatedControlID="ddlCountry" />
                <asp:DropDownList ID="ddlCountry" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlCountry_SelectedIndexChanged" />
                <asp:Label ID="Label4" runat="server" Text="Dealer" AssociatedControlID="ddlDealer" />
                <asp:DropDownList ID="ddlDealer" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>

        <h3>Leads received</h3>
        <table class="dash" id="GetDataReceived"><tr><th>Month</th><th>Country</th><th>Received</th></tr></table>
        <h3>Leads contacted</h3>
        <table class="dash" id="GetDataConnected"><tr><th>Month</th><th>Contacted</th><th>Contact rate</th><th>Country</th></tr></table>
        <h3>Leads qualified</h3>
        <table class="dash" id="GetDataQualified"><tr><th>Month</th><th>Qualified</th><th>Country</th></tr></table>
        <h3>Enquiry types</h3>
        <table class="dash" id="GetDataenquiryQualified"><tr><th>Enquiry type</th><th>Leads</th></tr></table>
        <h3>Funnel</h3>
        <table class="dash" id="GetDataFunnel"><tr><th>Stage</th><th>Leads</th></tr></table>
        <h3>Qualified leads by call status</h3>
        <table class="dash" id="GetQualifiedReason"><tr><th>Call status</th><th>Leads</th></tr></table>
        <h3>Leads by campaign source</h3>
        <table class="dash" id="GetleadbyCampaign"><tr><th>Campaign source</th><th>Qualified / others</th><th>Leads</th></tr></table>
    </form>
    <script>
        // Each web method answers "A/B/C" strings; per method: [field that may itself hold a "/", field drawn as a bar].
        var methods = { GetDataReceived: [1, 2], GetDataConnected: [3, 1], GetDataQualified: [2, 1], GetDataenquiryQualified: [0, 1],
            GetDataFunnel: [0, 1], GetQualifiedReason: [0, 1], GetleadbyCampaign: [0, 2] };
        var round = 0;
        function value(id) { return document.getElementById(id).value; }
        function show(name, rows) {
            var table = document.getElementById(name), cols = table.rows[0].cells.length, free = methods[name][0], bar = methods[name][1];
            while (table.rows.length > 1) table.deleteRow(1);
            var split = rows.map(function (s) {
                var p = s.split('/'), extra = p.length - cols;
                if (extra > 0) p.splice(free, extra + 1, p.slice(free, free + extra + 1).join('/'));
                return p;
            });
            var max = Math.max.apply(null, split.map(function (p) { return +p[bar] || 0; }).concat([1]));
            split.forEach(function (p) {
                var tr = table.insertRow(-1);
                for (var i = 0; i < cols; i++) {
                    var td = tr.insertCell(-1);
                    td.textContent = (p[i] || '').trim();
                    if (i != bar) continue;
                    var span = td.appendChild(document.createElement('span'));
                    span.className = 'bar';
                    span.style.width = Math.round(150 * (+p[i] || 0) / max) + 'px';
                }
            });
            if (!rows.length) table.insertRow(-1).insertCell(-1).textContent = 'No data';
        }
        function load() {
            var mine = ++round;
            var filters = JSON.stringify({ Year: value('<%= ddlYear.ClientID %>'), Month: value('<%= ddlMonth.ClientID %>'),
                Country: value('<%= ddlCountry.ClientID %>'), Dealer: value('<%= ddlDealer.ClientID %>') });
            Object.keys(methods).forEach(function (name) {
                var xhr = new XMLHttpRequest();
                xhr.open('POST', 'DashBoard.aspx/' + name);
                xhr.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
                xhr.onload = function () { if (mine == round && xhr.status == 200) show(name, JSON.parse(xhr.responseText).d); };
                xhr.send(filters);
            });
        }
        // Year and country post back (UpdatePanel1) and reload their lists; month and dealer change in place.
        document.addEventListener('change', function (e) { if (e.target.tagName == 'SELECT') load(); });
        if (window.Sys && Sys.WebForms) Sys.WebForms.PageRequestManager.getInstance().add_endRequest(load);
        load();
    </script>
</body>
</html>
