using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LORVETRO;
using LORVETRO.GenericBL;
using LORVETRO.TradingBL;

/// <summary>
/// User control for creating/editing Templates, i.e. the columns to be displayed, the initial sort column and the profiles the template is assigned to.
/// The template details are stored in and fetched from the database.
/// </summary>
public class TemplateUC : BaseUC
{
    #region "Controls"
    protected FTWebControl.FTWebLabel spnTemplateName;
    protected TextBox txtTemplateName;
    protected FTWebControl.FTWebLabel spnDefaultTemplate;
    protected CheckBox chkDefault;
    protected FTWebControl.FTWebLabel spnUnassignedColumns;
    protected FTWebControl.FTWebLabel spnAssignedColumns;
    protected ListBox lstUnassignedColumns;
    protected ListBox lstAssignedColumns;
    protected FTWebControl.FTWebButton btnUp;
    protected FTWebControl.FTWebButton btnDown;
    protected FTWebControl.FTWebLabel spnInitialSortBy;
    protected DropDownList ddlInitialSortBy;
    protected FTWebControl.FTWebLabel spnAssignedProfile;
    protected CheckBoxList chklstProfiles;
    protected FTWebControl.FTWebLabel FTWebLabel1;
    protected FTWebControl.FTWebRequiredFieldValidator rfvTemplateBlank;
    protected FTWebControl.FTWebRegularExpressionValidator revTemplateRegExp;
    protected CustomValidator csvCheckValidations;
    protected HtmlInputHidden hdnExistTemplate;
    protected HtmlInputHidden hdnDefaultCols;
    protected HtmlInputHidden hdnCustomCols;
    protected HtmlInputHidden hdnSortColumn;
    protected HtmlInputHidden hdnExistProfiles;
    #endregion

    #region "Variables"
    //Template Object
    private Template objTemplate;
    /// <summary>
    /// Read once per app domain, since it is a static field; a change to the setting takes effect
    /// only after a restart.
    /// </summary>
    private static bool bIncludeStackTrace = GenericConfigManager.EXCEPTION_STACKTRACE_STATUS;
    //int variable that will be used to repeat the number of columns, according to the required number of Profiles Checkbox list 
    private int iRepeatColumnNo;

    //String variable that is used as a place holder for Session values to store while processing
    private string strSessionTemplate;
    #endregion

    #region "Properties"
    /// <summary>
    /// Stores the Current Template shown in the User Control Template.ascx.cs
    /// </summary>
    public string CurrentTemplate
    {
        set
        {
            strSessionTemplate = value;
        }
    }
    #endregion

    #region "Public Methods"
    /// <summary>
    ///To fetch the Template Details for the logged in user and calls a Method PopulateTemplateDetails to Populate the Template Details 
    /// </summary>
    public void DisplayTemplateDetailsonPageload()
    {
        try
        {
            // GetLoggedinUser is passed straight through; a missing user shows up as an exception
            // that the catch logs.
            PopulateTemplateDetails(SessionManager.GetLoggedinUser);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("TemplateUC.ascx", "DisplayTemplateDetailsonPageload", bIncludeStackTrace, ex);
        }
    }

    /// <summary>
    /// Method to Fetch the Template Details and fill the detils in the User Control Template.ascx.cs
    /// It also calls a method to get the Assigned Columns and Assigned Profiels and fill the Assigned Columns and Assigned profiles list box in the User Control template.ascx.cs
    /// </summary>
    /// <param name="objUser"></param>
    private void PopulateTemplateDetails(User objUser)
    {
        try
        {
            // An empty strSessionTemplate means a new template: the name stays editable and the
            // user's existing names are gathered for the duplicate check. Otherwise it is an edit
            // and the name is locked. strSessionTemplate is only set through CurrentTemplate; if
            // that was never set, Trim throws and the catch logs it.
            if (strSessionTemplate.Trim().Length == 0)
            {
                objTemplate = new Template();
                txtTemplateName.Focus();

                // After the row count check below, the form holds "|A|B|"; names are trimmed but
                // not upper-cased, while a save upper-cases the name.
                DataTable dtUserTemplates = objUser.TemplateList;
                if (dtUserTemplates != null && dtUserTemplates.Rows.Count != 0)
                {
                    for (int i = 0; i < dtUserTemplates.Rows.Count; i++)
                    {
                        hdnExistTemplate.Value = hdnExistTemplate.Value + dtUserTemplates.Rows[i]["nTemplateName"].ToString().Trim() + "|";
                    }
                    // The leading "|" gives the list the form "|A|B|", so a typed name can be
                    // matched whole as "|NAME|"; with no templates the field stays empty.
                    hdnExistTemplate.Value = "|" + hdnExistTemplate.Value;
                }
            }
            else
            {
                txtTemplateName.ReadOnly = true;
            }

            //Fetch Template Details
            objTemplate = new Template(objUser.UserInfo.OCProfileDBConString, objUser.UserCode, 3, strSessionTemplate);
            txtTemplateName.Text = strSessionTemplate; //Template name
            if (objTemplate.IsDefault)
            {
                chkDefault.Checked = true;
            }
            else
            {
                chkDefault.Checked = false;
            }

            //Populate the Template List Boxes
            PopulateTemplateListbox(objTemplate.CompleteColumnList, objTemplate.AssignedColumns, objTemplate.AssignedColumnNames);

            //Fetch the Sort/defult Column Id
            if (objTemplate.SortColumnId.Trim().Length != 0)
            {
                // Setting a SelectedValue that is not in the drop-down throws, so this must run
                // after PopulateTemplateListbox has filled ddlInitialSortBy.
                ddlInitialSortBy.SelectedValue = objTemplate.SortColumnId;
            }
            else  //Default sort column
            {
                // Fallback sort column id used when the template stores none.
                ddlInitialSortBy.SelectedValue = "31";
            }

            //Populate Profile Checklist 
            PopulateProfileChecklist(objUser.ProfileList, objTemplate.AssignedProfiles);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("TemplateUC.ascx", "PopulateTemplateDetails", bIncludeStackTrace, ex);
        }

    } //end of PopulateTemplateDetails method


    /// <summary>
    /// Method to populate the Template list boxs in the Template User Control i.e. Assigned Column and Unassigned Columns list box
    /// </summary>
    /// <param name="dtTemplateColumns"></param>
    /// <param name="strAssignedColumnIDs"></param>
    /// <param name="strAssignedColumnNames"></param>
    private void PopulateTemplateListbox(DataTable dtTemplateColumns, string strAssignedColumnIDs, string strAssignedColumnNames)
    {
        try
        {
            //Filter News If not Subscribed Newsview module in app.config
            if (ConfigManager.CONST_NEWS_ALLOWED == "OFF")
            {
                DataView objView = dtTemplateColumns.DefaultView;
                // ToTable copies only the rows that the filter lets through, so the alert filter
                // below works on this result and both filters apply.
                objView.RowFilter = "sColumnId not in ('40')";
                dtTemplateColumns = objView.ToTable();
            }

            //Filter Alert If not Subscribed Alert module in app.config
            if (ConfigManager.CONST_ALERT_ALLOWED == "OFF" || SessionManager.GetLoggedinUser.LoginMode == 1)
            {
                DataView objView = dtTemplateColumns.DefaultView;
                objView.RowFilter = "sColumnId not in ('1003')";
                dtTemplateColumns = objView.ToTable();
            }

            //Check if the DataTable is NOT NULL and should have atleast 1 row
            if (dtTemplateColumns != null && dtTemplateColumns.Rows.Count > 0)
            {
                int i = 0;
                ListItem lstItem = null;
                ListItem lstDCItem = null;

                hdnDefaultCols.Value = string.Empty;
                Collection<string> arrAssignedColumnIDs = CommonMethods.ConvertToList(strAssignedColumnIDs, '|');
                Collection<string> arrAssignedColumnNames = CommonMethods.ConvertToList(strAssignedColumnNames, '|');

                // If either split list is null, no list is filled and hdnDefaultCols stays empty,
                // without the leading "|".
                if (arrAssignedColumnIDs != null && arrAssignedColumnNames != null)
                {
                    for (int iRowcount = 0; iRowcount < dtTemplateColumns.Rows.Count; iRowcount++)
                    {
                        lstItem = new ListItem();
                        lstItem.Text = dtTemplateColumns.Rows[iRowcount]["sColumnName"].ToString();
                        lstItem.Value = dtTemplateColumns.Rows[iRowcount]["sColumnId"].ToString().Trim();

                        //If the Column Names is Default Column Name, Add it to the Hidden Field as well as to the Text of List item + "**"
                        if (dtTemplateColumns.Rows[iRowcount]["cIsDefault"].ToString().Trim().Equals("1"))
                        {
                            // A default column's name in the assigned-names list gets a "** "
                            // prefix; later steps check for this prefix to tell default columns
                            // apart, and the sort list strips it again with Substring(3). If the
                            // default column's name is absent from the assigned names, IndexOf
                            // returns -1 and the indexer throws, which the catch below logs,
                            // leaving the lists partly filled.
                            arrAssignedColumnNames[arrAssignedColumnNames.IndexOf(dtTemplateColumns.Rows[iRowcount]["sColumnName"].ToString().Trim())] = "** " + dtTemplateColumns.Rows[iRowcount]["sColumnName"].ToString().Trim();
                            hdnDefaultCols.Value = hdnDefaultCols.Value + dtTemplateColumns.Rows[iRowcount]["sColumnId"].ToString().Trim() + "|";
                        }

                        //Populate the Unassigned Columns list if it doesnt exists in the Assigned Columns
                        if (!arrAssignedColumnIDs.Contains(lstItem.Value))
                        {
                            //Populate List if ConfigManager.CONST_NEWS_ALLOWED=="ON"
                            if (lstItem.Value == "40")
                            {
                                if (ConfigManager.CONST_NEWS_ALLOWED == "ON")
                                {
                                    lstUnassignedColumns.Items.Add(lstItem);
                                }
                            }

                            //Populate List if ConfigManager.CONST_ALERT_ALLOWED =="ON" & if LoginMode==2
                            else if (lstItem.Value == "1003")
                            {
                                if (SessionManager.GetLoggedinUser.LoginMode == 2 && ConfigManager.CONST_ALERT_ALLOWED == "ON")
                                {
                                    lstUnassignedColumns.Items.Add(lstItem);
                                }
                            }
                            else
                            {
                                lstUnassignedColumns.Items.Add(lstItem);
                            }
                        }
                    }
                    //Populate the Assigned Columns list
                    for (i = 0; i < arrAssignedColumnIDs.Count; i++)
                    {
                        lstItem = new ListItem();
                        // Names and ids are paired by position, so the two "|" lists from the
                        // template must have the same order and length, or the indexer goes out of
                        // range.
                        lstItem.Text = arrAssignedColumnNames[i];
                        lstItem.Value = arrAssignedColumnIDs[i];

                        //Populate List if ConfigManager.CONST_NEWS_ALLOWED=="ON"
                        if (lstItem.Value == "40")
                        {
                            if (ConfigManager.CONST_NEWS_ALLOWED == "ON")
                            {
                                lstAssignedColumns.Items.Add(lstItem);
                            }
                        }

                        //Populate List if ConfigManager.CONST_ALERT_ALLOWED =="ON" & if LoginMode==2
                        else if (lstItem.Value == "1003")
                        {
                            if (SessionManager.GetLoggedinUser.LoginMode == 2 && ConfigManager.CONST_ALERT_ALLOWED == "ON")
                            {
                                lstAssignedColumns.Items.Add(lstItem);
                            }
                        }
                        else
                        {
                            lstAssignedColumns.Items.Add(lstItem);
                        }

                        //Fill the non-default Columns in the Initial Sorting Columns Drop Down List         
                        if (!arrAssignedColumnNames[i].StartsWith("** "))
                        {
                            //Populate List if ConfigManager.CONST_NEWS_ALLOWED=="ON"
                            if (lstItem.Value == "40")
                            {
                                if (ConfigManager.CONST_NEWS_ALLOWED == "ON")
                                {
                                    ddlInitialSortBy.Items.Add(new ListItem(lstItem.Text, lstItem.Value));
                                }
                            }

                            //Populate List if ConfigManager.CONST_ALERT_ALLOWED =="ON" & if LoginMode==2
                            else if (lstItem.Value == "1003")
                            {
                                if (SessionManager.GetLoggedinUser.LoginMode == 2 && ConfigManager.CONST_ALERT_ALLOWED == "ON")
                                {
                                    ddlInitialSortBy.Items.Add(new ListItem(lstItem.Text, lstItem.Value));
                                }
                            }
                            else
                            {
                                ddlInitialSortBy.Items.Add(new ListItem(lstItem.Text, lstItem.Value));
                            }

                        }

                        //If the Column Name is default, ADD it to the Initial Sort Column List without the '**' sign               
                        if (arrAssignedColumnNames[i].StartsWith("** "))
                        {
                            lstDCItem = new ListItem();
                            // Drops the three-character "** " prefix so the sort drop-down shows
                            // the plain column name; the list item itself keeps the prefix.
                            lstDCItem.Text = lstItem.Text.Substring(3);
                            lstDCItem.Value = lstItem.Value;
                            ddlInitialSortBy.Items.Add(lstDCItem);
                        }
                    }

                    // The leading "|" gives the value the form "|id|id|", so each id can be
                    // matched as "|id|" with no partial-id hits; on an empty list the value is
                    // just "|".
                    hdnDefaultCols.Value = "|" + hdnDefaultCols.Value;
                }
            }//End of If (dtTemplateColumns.Rows.Count > 0)
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("TemplateUC.ascx", "PopulateTemplateListbox()", bIncludeStackTrace, ex);
        }

    }//End of PopulateTemplateListbox method



    /// <summary>
    /// Method to populate the Profiles Check list. i.e. All the Profiles and the Assigned Profiles check mark in Template.ascx.cs
    /// </summary>
    /// <param name="dtAllProfiles"></param>
    /// <param name="strAssignedProfiles"></param>
    private void PopulateProfileChecklist(DataTable dtAllProfiles, string strAssignedProfiles)
    {
        try
        {
            //If no. of records > 0
            if (dtAllProfiles.Rows.Count > 0)
            {
                //Fetch all the profiles in the Data Table and Add it to the GENERIC LIST ARRAY
                List<string> arrAllProfiles = new List<string>();
                for (int i = 0; i < dtAllProfiles.Rows.Count; i++)
                {
                    // Add all profiles in the List
                    arrAllProfiles.Add(dtAllProfiles.Rows[i]["ProfileName"].ToString());
                }

                //Split all Assigned profiles by '|' and add it to the GENERIC LIST ARRAY    
                Collection<string> arrAssignedProfiles = CommonMethods.ConvertToList(strAssignedProfiles, '|');
                ListItem lstItem;

                foreach (string strProfileName in arrAllProfiles)
                {
                    //Populate all the Profile Name in the "Profile List Checkbox List"
                    lstItem = new ListItem();
                    lstItem.Text = strProfileName;
                    lstItem.Value = strProfileName;
                    // JavaScriptStringEncode keeps a quote in a profile name from breaking out of
                    // the quoted script argument.
                    lstItem.Attributes.Add("onClick", "JavaScript:setProfileCheckStatus(this, '" + HttpUtility.JavaScriptStringEncode(strProfileName) + "');");
                    lstItem.Attributes.Add("class", "pR10");
                    //Select the Profiles which are assigned
                    if (arrAssignedProfiles.Contains(strProfileName))
                    {
                        lstItem.Selected = true;
                    }

                    chklstProfiles.Items.Add(lstItem);
                    // Records each profile's starting check state as NAME=TRUE or NAME=FALSE; the
                    // value is appended to, never reset, so it assumes this runs once per request.
                    hdnExistProfiles.Value = hdnExistProfiles.Value + strProfileName + "=" + lstItem.Selected.ToString().ToUpper() + "|";
                }

                // Gives the form "|NAME=TRUE|NAME2=FALSE|" and is saved as-is as the assigned
                // profiles in SaveTemplateData, so script that toggles profiles has to keep this
                // form.
                hdnExistProfiles.Value = "|" + hdnExistProfiles.Value;

                //Get how many columns the Checkbox list should have, if the total no. of Profiles is more than MAX_PROFILE_PERCOLUMN
                if (arrAllProfiles.Count > ConfigManager.MAX_PROFILE_PERCOLUMN)
                {

                    // Ceiling division: profiles over the per-column maximum spread across enough
                    // columns, e.g. 25 profiles with 10 per column gives 25 / 10 = 2, remainder 5,
                    // so 3 columns.
                    if (arrAllProfiles.Count % ConfigManager.MAX_PROFILE_PERCOLUMN == 0)
                    {
                        iRepeatColumnNo = arrAllProfiles.Count / ConfigManager.MAX_PROFILE_PERCOLUMN;
                    }
                    else
                    {
                        iRepeatColumnNo = arrAllProfiles.Count / ConfigManager.MAX_PROFILE_PERCOLUMN + 1;
                    }
                }
                //If the number of Columns repeation is more than 4 then repeate it to 4, as the page will be messed up
                if (iRepeatColumnNo > 4)
                {
                    iRepeatColumnNo = 4;
                }

                chklstProfiles.RepeatColumns = iRepeatColumnNo;
            }
            else // No profiles found for that user
            {
                spnAssignedProfile.Text = "No Profiles found for the User";
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("TemplateUC.ascx", "PopulateProfileChecklist", bIncludeStackTrace, ex);
        }

    }

    /// <summary>
    /// Save the Template details in the database according the details entered by the user i.e
    /// The template is SAVED in the database if the clicks the SAVE button
    /// </summary>
    /// <returns></returns>
    public bool SaveTemplateData()
    {
        bool blnSaveResult = false;
        try
        {
            // A new Template is built from form values alone; the column, sort and profile values
            // are read from hidden fields that client script keeps up to date.
            objTemplate = new Template();
            objTemplate.UserCode = SessionManager.GetLoggedinUser.UserCode.Trim();
            objTemplate.ColumnProfileID = 3;
            // Names are saved upper-cased; this is the same for new and edited templates.
            objTemplate.TemplateName = txtTemplateName.Text.Trim().ToUpper();
            if (chkDefault.Checked)
            {
                objTemplate.IsDefault = true;
            }
            else
            {
                objTemplate.IsDefault = false;
            }
            //Assigned Column IDs
            objTemplate.AssignedColumns = hdnCustomCols.Value.Trim();
            //Initial Sort Column
            objTemplate.SortColumnId = hdnSortColumn.Value.Trim();
            //Assigned Profiles
            objTemplate.AssignedProfiles = hdnExistProfiles.Value.Trim();

            User objUser = SessionManager.GetLoggedinUser;
            // The template list is reloaded even when the save reports false, so the session list
            // always reflects the database after a save attempt.
            blnSaveResult = objTemplate.SaveTemplateDetails(objUser.UserInfo.OCProfileDBConString);

            //Get New List and set to User object
            objUser.TemplateList = objUser.GetUserTemplateList();
        }
        catch (Exception ex)
        {
            // Any exception counts as a failed save; the caller only gets false, and the details
            // go to the error log.
            blnSaveResult = false;
            ErrorLog.WriteLog("TemplateUC.ascx", "SaveTemplateData", bIncludeStackTrace, ex);
        }
        return blnSaveResult;
    }

    #endregion
}
