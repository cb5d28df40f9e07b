<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorviren.Cloud.Web.Site.GenerateCode" ContentType="application/json" %><asp:Literal ID="json" runat="server" />
