using System;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Page that hosts the template editor: Template.aspx opens a new template, Template.aspx?template=NAME a stored one.
/// </summary>
public class TemplatePage : Page
{
    protected TemplateUC ucTemplate;
    protected Label lblMessage;

    protected void Page_Load(object sender, EventArgs e)
    {
        ucTemplate.CurrentTemplate = Request.QueryString["template"] ?? string.Empty;
        if (!IsPostBack)
        {
            ucTemplate.DisplayTemplateDetailsonPageload();
        }
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (!IsValid)
        {
            return;
        }
        if (ucTemplate.SaveTemplateData())
        {
            //Reopen the editor on the template as saved, its name upper-cased
            string strName = ((TextBox)ucTemplate.FindControl("txtTemplateName")).Text.Trim().ToUpper();
            Response.Redirect("Template.aspx?template=" + Server.UrlEncode(strName));
        }
        else
        {
            lblMessage.Text = "The template could not be saved.";
        }
    }
}
