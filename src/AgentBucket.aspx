<%@ Page Title="Agent bucket" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="AgentBucket.aspx.cs" Inherits="LANRERIA.AgentBucket" %>
<asp:Content ID="BodyContent" ContentPlaceHolderID="MainContent" runat="server">
    <h3>My bucket</h3>
    <asp:Label ID="lblError" runat="server" ForeColor="Red" />
    <h4>New leads (pre-qualification)</h4>
    <asp:GridView ID="gvPrequalify" runat="server" AutoGenerateColumns="false" EmptyDataText="No leads">
        <Columns>
            <asp:HyperLinkField HeaderText="Call status" DataTextField="callstatus" DataNavigateUrlFields="userid,srno" DataNavigateUrlFormatString="Default.aspx?U={0}&ad={1}" />
            <asp:BoundField HeaderText="Leads" DataField="Leads" />
        </Columns>
    </asp:GridView>
    <h4>Follow-ups</h4>
    <asp:GridView ID="gvFollowup" runat="server" AutoGenerateColumns="false" EmptyDataText="No leads">
        <Columns>
            <asp:HyperLinkField HeaderText="Call status" DataTextField="callstatus" DataNavigateUrlFields="srno" DataNavigateUrlFormatString="FollowUp.aspx?ad={0}" />
            <asp:BoundField HeaderText="Leads" DataField="Leads" />
        </Columns>
    </asp:GridView>
    <h4>Lost leads</h4>
    <asp:GridView ID="gvLostleads" runat="server" AutoGenerateColumns="false" EmptyDataText="No leads">
        <Columns>
            <asp:HyperLinkField HeaderText="Call status" DataTextField="callstatus" DataNavigateUrlFields="srno" DataNavigateUrlFormatString="Lostleads.aspx?ad={0}" />
            <asp:BoundField HeaderText="Leads" DataField="Leads" />
        </Columns>
    </asp:GridView>
</asp:Content>
