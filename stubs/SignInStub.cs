// Stand-in for the program's sign-in, which is not rebuilt: on each request that has a session it
// signs in the user that ?user=CODE names, else, when nobody is signed in, web.config's DEFAULT_USER,
// loaded from the database by the business layer. A user that can't be loaded leaves nobody signed in.
using System;
using System.Configuration;
using System.Web;
using LORVETRO;
using LORVETRO.GenericBL;

public class SignInStub : IHttpModule
{
    public void Init(HttpApplication application)
    {
        application.PostAcquireRequestState += SignIn;
    }

    public void Dispose()
    {
    }

    private static void SignIn(object sender, EventArgs e)
    {
        HttpContext context = ((HttpApplication)sender).Context;
        string strUserCode = context.Request.QueryString["user"];
        if (context.Session == null || (strUserCode == null && SessionManager.GetLoggedinUser != null))
        {
            return;
        }
        try
        {
            SessionManager.GetLoggedinUser = new User(strUserCode ?? ConfigurationManager.AppSettings["DEFAULT_USER"]);
        }
        catch (Exception ex)
        {
            SessionManager.GetLoggedinUser = null;
            ErrorLog.WriteLog("SignInStub", "SignIn", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }
    }
}
