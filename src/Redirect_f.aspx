<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Redirect_f.aspx.cs" Inherits="LANRERIA.Redirect_f" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Incoming call</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Label ID="Label1" runat="server" Text="Incoming call" /></h3>
        <p><asp:Label ID="Label4" runat="server" Text="Caller:" /> <asp:Label ID="Label2" runat="server" Text="Unknown caller" /></p>
        <p><asp:Label ID="Label5" runat="server" Text="Vehicle:" /> <asp:Label ID="Label3" runat="server" Text="Not known" /></p>
    </form>
</body>
</html>
