/*
 * Loads one client's antenatal records into the observable Antenatals collection once, at
 * construction, by calling AntenatalAccess.GetlAllItems with the stored client id.
 */
using PriviLor.DataAccess;
using PriviLor.ServiceModels;
using System.Collections.ObjectModel;

namespace PriviLor.ViewModels
{
    class AntenatalViewModel : BaseViewModel
    {
        int m_clientId;
        public ObservableCollection<Av_Antenatal> Antenatals { get; set; }

        public AntenatalViewModel(int clientId)
        {
            m_clientId = clientId;
            Antenatals = new ObservableCollection<Av_Antenatal>();
            // This must run after the collection is created, because InitializeData adds straight
            // into Antenatals.
            InitializeData();
        }

        private void InitializeData()
        {
            var access = new AntenatalAccess();
            foreach (var antenatal in access.GetlAllItems(m_clientId))
            {
                Antenatals.Add(antenatal);
            }
        }
    }
}
