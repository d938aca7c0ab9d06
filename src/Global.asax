<%@ Application Codebehind="Global.asax.cs" Inherits="Lanravia.MvcApplication" Language="C#" %>
