<%@ Page Language="C#" Inherits="TemplatePage" EnableEventValidation="false" %>
<%@ Register TagPrefix="uc" TagName="Template" Src="~/TemplateUC.ascx" %>
<!DOCTYPE html>
<html>
<head>
    <title>Template</title>
</head>
<body>
    <form id="frmTemplate" runat="server">
        <uc:Template ID="ucTemplate" runat="server" />
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <asp:Label ID="lblMessage" runat="server" />
    </form>
</body>
</html>
