using System;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web.Hosting;

namespace LORVETRO.GenericBL
{
    /// <summary>
    /// Settings shared by all modules, read from web.config's appSettings.
    /// </summary>
    public static class GenericConfigManager
    {
        //Whether the error log gets the stack trace of an exception
        public static bool EXCEPTION_STACKTRACE_STATUS
        {
            get { return Convert.ToBoolean(ConfigurationManager.AppSettings["EXCEPTION_STACKTRACE_STATUS"]); }
        }
    }

    /// <summary>
    /// The error log, the file that web.config's ERROR_LOG_FILE names.
    /// </summary>
    public static class ErrorLog
    {
        /// <summary>
        /// Appends a line naming the page, the method and the exception, followed by its stack trace when asked
        /// </summary>
        public static void WriteLog(string page, string method, bool includeStackTrace, Exception ex)
        {
            string strLine = DateTime.Now.ToString("s") + " " + page + " " + method + ": " + ex.GetType().Name + ": " + ex.Message + Environment.NewLine;
            if (includeStackTrace)
            {
                strLine = strLine + ex.StackTrace + Environment.NewLine;
            }
            File.AppendAllText(HostingEnvironment.MapPath(ConfigurationManager.AppSettings["ERROR_LOG_FILE"]), strLine);
        }
    }

    public static class CommonMethods
    {
        /// <summary>
        /// The non-empty parts of a separated string: "|A|B|" gives A and B; null gives null
        /// </summary>
        public static Collection<string> ConvertToList(string value, char separator)
        {
            if (value == null)
            {
                return null;
            }
            return new Collection<string>(value.Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries).ToList());
        }
    }
}
