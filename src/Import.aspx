<%@ Page Title="Import" Language="C#" MasterPageFile="~/Site.Master" AutoEventWireup="true" CodeBehind="Import.aspx.cs" Inherits="LANRERIA.Import" %>
<asp:Content ID="BodyContent" ContentPlaceHolderID="MainContent" runat="server">
    <asp:Image ID="Image2" runat="server" ImageUrl="~/Images/logo.png" AlternateText="LANRERIA" />
    <h3><asp:Label ID="Label3" runat="server" Text="Import new leads (Complet*.xlsx)" /></h3>
    <asp:FileUpload ID="FileUploadControl" runat="server" />
    <asp:Button ID="btnUpload" runat="server" Text="Upload" OnClick="btnUpload_Click" />
    <br />
    <asp:Label ID="lblError" runat="server" />

    <h3><asp:Label ID="Label2" runat="server" Text="Import follow-ups (flwup*.xlsx)" /></h3>
    <asp:FileUpload ID="FileUpload1" runat="server" />
    <asp:Button ID="btnfollowupupload" runat="server" Text="Upload" OnClick="btnfollowupupload_Click" />
    <br />
    <asp:Label ID="Label1" runat="server" />
</asp:Content>
