<%@ Application Codebehind="Global.asax.cs" Inherits="TORRIDOR.MvcApplication" Language="C#" %>
