using Xamarin.Forms;

namespace PriviLor.ClientModels
{
    /// <summary>
    /// An entry of the side menu; Id is the page id MasterPage opens.
    /// </summary>
    public class ExpectMenuItem
    {
        public ExpectMenuItem(string title, int id, FileImageSource icon)
        {
            Title = title;
            Id = id;
            Icon = icon;
        }

        public string Title { get; set; }

        public int Id { get; set; }

        public FileImageSource Icon { get; set; }
    }
}
