/*
 * Fills Notes once, at construction, with the notes GetAllNotes returns for the given client id,
 * so the list shows what was stored when the view model was built.
 */
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using System.Collections.ObjectModel;

namespace PriviLor.ViewModels
{
    class NotesViewModel : BaseViewModel
    {
        public ObservableCollection<Av_Note> Notes { set; get; }
        public NotesViewModel(int clientId)
        {
            Notes = new ObservableCollection<Av_Note>();
            this.InitializeData(clientId);
        }
        private void InitializeData(int clientId)
        {
            var notesAccess = new NotesAccess();
            foreach (var item in notesAccess.GetAllNotes(clientId))
            {
                Notes.Add(item);
            }
        }
    }
}
