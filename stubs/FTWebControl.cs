// Stand-in for the maker's FTWebControl library, which no registry serves: each control is its
// ASP.NET namesake and adds nothing.
using System.Web.UI.WebControls;

namespace FTWebControl
{
    public class FTWebLabel : Label { }
    public class FTWebButton : Button { }
    public class FTWebRequiredFieldValidator : RequiredFieldValidator { }
    public class FTWebRegularExpressionValidator : RegularExpressionValidator { }
}
