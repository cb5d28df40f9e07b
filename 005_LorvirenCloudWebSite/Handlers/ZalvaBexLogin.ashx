<%@ WebHandler Language="C#" Class="Lorviren.Cloud.Web.Site.Handlers.ZalvaBexLogin" %>
