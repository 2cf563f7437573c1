<%@ Control Language="C#" Inherits="TemplateUC" %>
<%@ Register TagPrefix="ft" Namespace="FTWebControl" Assembly="TemplateSite" %>
<table>
    <tr>
        <td><ft:FTWebLabel ID="spnTemplateName" runat="server" Text="Template name" /></td>
        <td colspan="3">
            <asp:TextBox ID="txtTemplateName" runat="server" MaxLength="50" />
            <ft:FTWebRequiredFieldValidator ID="rfvTemplateBlank" runat="server" ControlToValidate="txtTemplateName" Display="Dynamic" ErrorMessage="Enter a template name." />
            <ft:FTWebRegularExpressionValidator ID="revTemplateRegExp" runat="server" ControlToValidate="txtTemplateName" Display="Dynamic" ValidationExpression="[A-Za-z0-9_ ]+" ErrorMessage="Use only letters, digits, spaces and underscores." />
            <asp:CustomValidator ID="csvCheckValidations" runat="server" ControlToValidate="txtTemplateName" Display="Dynamic" ClientValidationFunction="checkTemplateName" ErrorMessage="You already have a template of this name." />
        </td>
    </tr>
    <tr>
        <td><ft:FTWebLabel ID="spnDefaultTemplate" runat="server" Text="Default template" /></td>
        <td colspan="3"><asp:CheckBox ID="chkDefault" runat="server" /></td>
    </tr>
    <tr>
        <td><ft:FTWebLabel ID="spnUnassignedColumns" runat="server" Text="Unassigned columns" /><br />
            <asp:ListBox ID="lstUnassignedColumns" runat="server" SelectionMode="Multiple" Rows="10" /></td>
        <td><input type="button" id="btnAssign" value="&gt;" onclick="moveColumns(true);" /><br />
            <input type="button" id="btnUnassign" value="&lt;" onclick="moveColumns(false);" /></td>
        <td><ft:FTWebLabel ID="spnAssignedColumns" runat="server" Text="Assigned columns" /><br />
            <asp:ListBox ID="lstAssignedColumns" runat="server" SelectionMode="Multiple" Rows="10" /></td>
        <td><ft:FTWebButton ID="btnUp" runat="server" Text="Up" OnClientClick="moveAssignedColumn(-1); return false;" /><br />
            <ft:FTWebButton ID="btnDown" runat="server" Text="Down" OnClientClick="moveAssignedColumn(1); return false;" /></td>
    </tr>
    <tr>
        <td><ft:FTWebLabel ID="spnInitialSortBy" runat="server" Text="Initial sort by" /></td>
        <td colspan="3"><asp:DropDownList ID="ddlInitialSortBy" runat="server" /></td>
    </tr>
    <tr>
        <td><ft:FTWebLabel ID="spnAssignedProfile" runat="server" Text="Assigned profiles" /></td>
        <td colspan="3"><asp:CheckBoxList ID="chklstProfiles" runat="server" /></td>
    </tr>
</table>
<ft:FTWebLabel ID="FTWebLabel1" runat="server" Text="** a default column, always assigned" />
<input type="hidden" id="hdnExistTemplate" runat="server" />
<input type="hidden" id="hdnDefaultCols" runat="server" />
<input type="hidden" id="hdnCustomCols" runat="server" />
<input type="hidden" id="hdnSortColumn" runat="server" />
<input type="hidden" id="hdnExistProfiles" runat="server" />
<script type="text/javascript">
    function templateField(id) { return document.getElementById(id); }
    var lstUnassigned = templateField('<%= lstUnassignedColumns.ClientID %>'), lstAssigned = templateField('<%= lstAssignedColumns.ClientID %>');
    var ddlSort = templateField('<%= ddlInitialSortBy.ClientID %>');

    // Keeps hdnExistProfiles in the form "|NAME=TRUE|NAME2=FALSE|" after the checkbox's state
    function setProfileCheckStatus(checkbox, name) {
        var hdnProfiles = templateField('<%= hdnExistProfiles.ClientID %>'), parts = hdnProfiles.value.split('|');
        for (var i = 0; i < parts.length; i++) {
            if (parts[i] == name + '=TRUE' || parts[i] == name + '=FALSE') parts[i] = name + '=' + (checkbox.checked ? 'TRUE' : 'FALSE');
        }
        hdnProfiles.value = parts.join('|');
    }

    // Moves the selected columns to the other list, and the sort list after them; default columns stay assigned
    function moveColumns(assign) {
        var from = assign ? lstUnassigned : lstAssigned, defaults = templateField('<%= hdnDefaultCols.ClientID %>').value;
        for (var i = 0; i < from.options.length; i++) {
            var option = from.options[i];
            if (!option.selected || (!assign && defaults.indexOf('|' + option.value + '|') >= 0)) continue;
            (assign ? lstAssigned : lstUnassigned).appendChild(option);
            i--;
            if (assign) ddlSort.add(new Option(option.text, option.value));
            else for (var j = ddlSort.options.length - 1; j >= 0; j--) {
                if (ddlSort.options[j].value == option.value) ddlSort.remove(j);
            }
        }
    }

    function moveAssignedColumn(step) {
        var i = lstAssigned.selectedIndex, j = i + step;
        if (i < 0 || j < 0 || j >= lstAssigned.options.length) return;
        lstAssigned.insertBefore(lstAssigned.options[Math.max(i, j)], lstAssigned.options[Math.min(i, j)]);
    }

    // A new template's name must not be one the user already has; names are saved upper-cased
    function checkTemplateName(source, args) {
        var names = templateField('<%= hdnExistTemplate.ClientID %>').value.toUpperCase();
        args.IsValid = names.indexOf('|' + args.Value.replace(/^\s+|\s+$/g, '').toUpperCase() + '|') < 0;
    }

    lstAssigned.form.addEventListener('submit', function () {
        var ids = [];
        for (var i = 0; i < lstAssigned.options.length; i++) ids.push(lstAssigned.options[i].value);
        templateField('<%= hdnCustomCols.ClientID %>').value = ids.join('|');
        templateField('<%= hdnSortColumn.ClientID %>').value = ddlSort.value;
    });
</script>
