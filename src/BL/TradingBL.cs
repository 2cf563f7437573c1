using System.Collections.Generic;
using System.Data;
using System.Linq;
using LORVETRO.GenericBL;
using Mono.Data.Sqlite;

namespace LORVETRO.TradingBL
{
    /// <summary>
    /// A column template of a user: the columns shown in their order, the initial sort column, the default flag
    /// and the user's profiles it is assigned to.
    /// </summary>
    public class Template
    {
        public string UserCode { get; set; }
        public int ColumnProfileID { get; set; }
        public string TemplateName { get; set; }
        public bool IsDefault { get; set; }
        //Column ids joined with "|", in the template's order
        public string AssignedColumns { get; set; }
        //The names of AssignedColumns, joined with "|" in the same order
        public string AssignedColumnNames { get; set; }
        public string SortColumnId { get; set; }
        //Read: the names of the assigned profiles joined with "|"; saved: "|NAME=TRUE|NAME2=FALSE|"
        public string AssignedProfiles { get; set; }
        //Every column of the column profile: sColumnId, sColumnName, cIsDefault ("1"/"0")
        public DataTable CompleteColumnList { get; set; }

        public Template()
        {
        }

        /// <summary>
        /// Reads the template from the database; a template not stored, such as a new one, gets the default columns
        /// </summary>
        public Template(string conString, string userCode, int columnProfileId, string templateName)
        {
            UserCode = userCode;
            ColumnProfileID = columnProfileId;
            TemplateName = templateName;
            SortColumnId = string.Empty;
            AssignedProfiles = string.Empty;
            CompleteColumnList = DataAccess.Query(conString, "SELECT sColumnId, sColumnName, cIsDefault FROM Columns WHERE nColumnProfileId = @p0 ORDER BY rowid", columnProfileId);
            IEnumerable<DataRow> columns = CompleteColumnList.Rows.Cast<DataRow>();
            Dictionary<string, string> columnNames = columns.ToDictionary(r => r["sColumnId"].ToString(), r => r["sColumnName"].ToString());

            DataTable dtTemplate = DataAccess.Query(conString, "SELECT sColumns, sSortColumnId, cIsDefault FROM Templates WHERE sUserCode = @p0 AND nColumnProfileId = @p1 AND nTemplateName = @p2", userCode, columnProfileId, templateName);
            if (dtTemplate.Rows.Count == 0)
            {
                AssignedColumns = string.Join("|", columns.Where(r => r["cIsDefault"].ToString() == "1").Select(r => r["sColumnId"].ToString()));
            }
            else
            {
                AssignedColumns = dtTemplate.Rows[0]["sColumns"].ToString();
                SortColumnId = dtTemplate.Rows[0]["sSortColumnId"].ToString();
                IsDefault = dtTemplate.Rows[0]["cIsDefault"].ToString() == "1";
                DataTable dtProfiles = DataAccess.Query(conString, "SELECT ProfileName FROM TemplateProfiles WHERE sUserCode = @p0 AND nColumnProfileId = @p1 AND nTemplateName = @p2", userCode, columnProfileId, templateName);
                AssignedProfiles = string.Join("|", dtProfiles.Rows.Cast<DataRow>().Select(r => r["ProfileName"].ToString()));
            }
            AssignedColumnNames = string.Join("|", CommonMethods.ConvertToList(AssignedColumns, '|').Select(id => columnNames[id]));
        }

        /// <summary>
        /// Stores the template, adding a new name and replacing a stored one, and assigns it to the profiles
        /// that AssignedProfiles sets to TRUE and takes it off those set to FALSE; true when it was stored
        /// </summary>
        public bool SaveTemplateDetails(string conString)
        {
            using (SqliteConnection con = new SqliteConnection(conString))
            {
                con.Open();
                using (SqliteTransaction transaction = con.BeginTransaction())
                {
                    //A user has one default template per column profile
                    if (IsDefault)
                    {
                        DataAccess.Execute(con, "UPDATE Templates SET cIsDefault = '0' WHERE sUserCode = @p0 AND nColumnProfileId = @p1", UserCode, ColumnProfileID);
                    }
                    int iStored = DataAccess.Execute(con, "INSERT OR REPLACE INTO Templates (sUserCode, nColumnProfileId, nTemplateName, sColumns, sSortColumnId, cIsDefault) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                        UserCode, ColumnProfileID, TemplateName, AssignedColumns, SortColumnId, IsDefault ? "1" : "0");

                    foreach (string strProfile in CommonMethods.ConvertToList(AssignedProfiles, '|'))
                    {
                        int iEquals = strProfile.LastIndexOf('=');
                        string strProfileName = strProfile.Substring(0, iEquals);
                        DataAccess.Execute(con, "DELETE FROM TemplateProfiles WHERE sUserCode = @p0 AND nColumnProfileId = @p1 AND nTemplateName = @p2 AND ProfileName = @p3", UserCode, ColumnProfileID, TemplateName, strProfileName);
                        if (strProfile.Substring(iEquals + 1) == "TRUE")
                        {
                            DataAccess.Execute(con, "INSERT INTO TemplateProfiles (sUserCode, nColumnProfileId, nTemplateName, ProfileName) SELECT sUserCode, @p1, @p2, ProfileName FROM Profiles WHERE sUserCode = @p0 AND ProfileName = @p3", UserCode, ColumnProfileID, TemplateName, strProfileName);
                        }
                    }
                    transaction.Commit();
                    return iStored > 0;
                }
            }
        }
    }
}
