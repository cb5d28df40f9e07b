<%@ Application Language="C#" Inherits="Lorviren.Cloud.Web.Site.Global" %>
