<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorviren.Cloud.Web.Site.Map" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title>Lorviren Cloud</title>
    <script type="text/javascript">
<asp:Literal ID="js" runat="server" />
    </script>
</head>
<body>
</body>
</html>
