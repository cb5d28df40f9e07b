<%@ WebHandler Language="C#" Class="Lorviren.Cloud.Web.Site.Scripts.Scripts" %>
