using System.Web.UI;

/// <summary>
/// Base class of the program's user controls.
/// </summary>
public class BaseUC : UserControl
{
}
