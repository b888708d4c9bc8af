namespace PriviLor.Views
{
    /// <summary>
    /// A tab of the client's details that can offer a "New" page and open notes.
    /// </summary>
    public interface ICommonView
    {
        bool IsCreateSupported { get; }

        void PopupCreatePage();

        void PopupNotesPage(int noteType);
    }
}
