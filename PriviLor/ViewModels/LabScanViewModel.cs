/*
 * Fills Notes with the lab and scan results that NotesAccess returns for the given client id, once
 * at construction, into a collection the view can bind to.
 */
using System.Collections.ObjectModel;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;

namespace PriviLor.ViewModels
{
    class LabScanViewModel:BaseViewModel
    {
        public ObservableCollection<Av_Note> Notes { set; get; }
        public LabScanViewModel(int clientId, bool allNotes = true)
        {
            Notes = new ObservableCollection<Av_Note>();
            this.InitializeData(clientId);
        }
        private void InitializeData(int clientId)
        {
            var notesAccess = new NotesAccess();
            foreach (var item in notesAccess.GetLabAndScanResults(clientId))
            {
                Notes.Add(item);
            }
        }
    }
}
