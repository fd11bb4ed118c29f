<%@ Page Title="Follow-up dashboard" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="FollowupDash.aspx.cs" Inherits="LANRERIA.FollowupDash" %>
<asp:Content ID="BodyContent" ContentPlaceHolderID="MainContent" runat="server">
</asp:Content>
