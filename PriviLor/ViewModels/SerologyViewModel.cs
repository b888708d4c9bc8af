/*
 * Loads one client's serology records into an observable collection on construction; the client id
 * is stored before InitializeData runs because the query uses it.
 */
using System.Collections.ObjectModel;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;

namespace PriviLor.ViewModels
{
    class SerologyViewModel : BaseViewModel
    {
        int m_clientId;
        public ObservableCollection<Av_Serology> Serology { set; get; }
        public SerologyViewModel(int clientId)
        {
            m_clientId = clientId;
            Serology = new ObservableCollection<Av_Serology>();
            this.InitializeData();
        }
        private void InitializeData()
        {
            // Serology is read through the shared CommonAccess rather than a dedicated access
            // class.
            var commonAccess = new CommonAccess();
            // Records are added one at a time; none leaves the collection empty.
            foreach (var serology in commonAccess.GetAllAv_Serology(m_clientId))
            {
                Serology.Add(serology);
            }
        }
    }
}
