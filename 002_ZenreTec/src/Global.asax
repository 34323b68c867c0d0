<%@ Application Codebehind="Global.asax.cs" Inherits="ZenreTec.MvcApplication" Language="C#" %>
