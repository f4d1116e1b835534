<%@ Application Inherits="Host.Global" Language="C#" %>
