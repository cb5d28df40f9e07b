<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorviren.Cloud.Web.Site.Join" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>Lorviren Cloud</title>
    <link id="ThemeLink" runat="server" rel="stylesheet" type="text/css" />
    <script type="text/javascript">
<asp:Literal ID="js" runat="server" />
    </script>
</head>
<body>
</body>
</html>
