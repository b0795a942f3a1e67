<%@ Application Codebehind="Global.asax.cs" Inherits="Web_Practice5_Template.MvcApplication" Language="C#" %>
