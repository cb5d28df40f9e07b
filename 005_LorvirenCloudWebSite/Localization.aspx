<%@ Page Language="C#" AutoEventWireup="true" Inherits="Lorviren.Cloud.Web.Site.Localization" %>
