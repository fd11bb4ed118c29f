<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="LANRERIA.Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>LANRERIA - Login</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Image ID="Image1" runat="server" ImageUrl="~/Images/logo.png" AlternateText="LANRERIA" />
        <table>
            <tr><td>User name</td><td><asp:TextBox ID="txtusrName" runat="server" /></td></tr>
            <tr><td>Password</td><td><asp:TextBox ID="txtPwd" runat="server" TextMode="Password" /></td></tr>
            <tr><td></td><td><asp:Button ID="btnLogin" runat="server" Text="Login" OnClick="btnSubmit_Click" /></td></tr>
        </table>
        <asp:Label ID="lblError" runat="server" />
    </form>
</body>
</html>
