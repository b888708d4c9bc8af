/*
 * Holds the postnatal visits for the client id given at construction. InitializeData is public and
 * clears the collection before reloading, so calling it again refreshes the list in place instead
 * of appending duplicates.
 */
using System.Collections.ObjectModel;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;

namespace PriviLor.ViewModels
{
    class PostnatalViewModel:BaseViewModel
    {
        int m_clientId;
        public ObservableCollection<Av_PNVisit> PostnatalVisits { set; get; }
        public PostnatalViewModel(int clientId)
        {
            m_clientId = clientId;
            PostnatalVisits = new ObservableCollection<Av_PNVisit>();
            this.InitializeData();
        }
        public void InitializeData()
        {
            PostnatalVisits.Clear();
            var postnatalAccess = new PostnatalAccess();
            foreach (var item in postnatalAccess.GetlAllItems(m_clientId))
            {
                PostnatalVisits.Add(item);
            }
        }
    }
}
