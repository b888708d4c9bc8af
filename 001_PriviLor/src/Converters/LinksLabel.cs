using Xamarin.Forms;

namespace PriviLor.Converters
{
    /// <summary>
    /// A label for text such as care-plan comments.
    /// </summary>
    public class LinksLabel : Label
    {
    }
}
