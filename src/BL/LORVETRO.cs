using System;
using System.Configuration;
using System.Data;
using System.Web;
using Mono.Data.Sqlite;

namespace LORVETRO
{
    /// <summary>
    /// The program's settings, read from web.config's appSettings.
    /// </summary>
    public static class ConfigManager
    {
        //"ON" when the News module is subscribed, else "OFF"
        public static string CONST_NEWS_ALLOWED
        {
            get { return ConfigurationManager.AppSettings["CONST_NEWS_ALLOWED"]; }
        }

        //"ON" when the Alert module is subscribed, else "OFF"
        public static string CONST_ALERT_ALLOWED
        {
            get { return ConfigurationManager.AppSettings["CONST_ALERT_ALLOWED"]; }
        }

        //Number of profiles shown in one column of a profile checkbox list
        public static int MAX_PROFILE_PERCOLUMN
        {
            get { return Convert.ToInt32(ConfigurationManager.AppSettings["MAX_PROFILE_PERCOLUMN"]); }
        }
    }

    /// <summary>
    /// The signed-in user, kept in the ASP.NET session.
    /// </summary>
    public static class SessionManager
    {
        public static User GetLoggedinUser
        {
            get { return (User)HttpContext.Current.Session["LoggedinUser"]; }
            set { HttpContext.Current.Session["LoggedinUser"] = value; }
        }
    }

    /// <summary>
    /// Where the user's data is stored.
    /// </summary>
    public class UserInfo
    {
        public string OCProfileDBConString { get; set; }
    }

    /// <summary>
    /// A user, with the profiles and templates stored for the user in the database.
    /// </summary>
    public class User
    {
        public string UserCode { get; private set; }
        //1 or 2; only LoginMode 2 may see the Alert column
        public int LoginMode { get; private set; }
        public UserInfo UserInfo { get; private set; }
        //The user's profiles, column ProfileName
        public DataTable ProfileList { get; private set; }
        //The user's templates, column nTemplateName
        public DataTable TemplateList { get; set; }

        /// <summary>
        /// Loads the user of that code from the database that web.config's OCProfileDB connection string names
        /// </summary>
        public User(string userCode)
        {
            UserCode = userCode;
            UserInfo = new UserInfo();
            UserInfo.OCProfileDBConString = ConfigurationManager.ConnectionStrings["OCProfileDB"].ConnectionString;
            LoginMode = Convert.ToInt32(DataAccess.Query(UserInfo.OCProfileDBConString, "SELECT nLoginMode FROM Users WHERE sUserCode = @p0", userCode).Rows[0]["nLoginMode"]);
            ProfileList = DataAccess.Query(UserInfo.OCProfileDBConString, "SELECT ProfileName FROM Profiles WHERE sUserCode = @p0 ORDER BY rowid", userCode);
            TemplateList = GetUserTemplateList();
        }

        /// <summary>
        /// Reads the names of the user's templates from the database
        /// </summary>
        public DataTable GetUserTemplateList()
        {
            return DataAccess.Query(UserInfo.OCProfileDBConString, "SELECT nTemplateName FROM Templates WHERE sUserCode = @p0 ORDER BY nTemplateName", UserCode);
        }
    }

    /// <summary>
    /// SQL with its values as the parameters @p0, @p1, ...
    /// </summary>
    internal static class DataAccess
    {
        internal static DataTable Query(string conString, string sql, params object[] values)
        {
            using (SqliteConnection con = new SqliteConnection(conString))
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(Command(con, sql, values)))
            {
                DataTable dt = new DataTable();
                adapter.Fill(dt);
                return dt;
            }
        }

        internal static int Execute(SqliteConnection con, string sql, params object[] values)
        {
            using (SqliteCommand cmd = Command(con, sql, values))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        private static SqliteCommand Command(SqliteConnection con, string sql, object[] values)
        {
            SqliteCommand cmd = new SqliteCommand(sql, con);
            for (int i = 0; i < values.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return cmd;
        }
    }
}
