/*
 * Holds the Av_DevProfile records for the client id given at construction, copied one by one into
 * an observable collection by InitializeData.
 */
using System.Collections.ObjectModel;
using PriviLor.DataAccess;
using PriviLor.ServiceModels;

namespace PriviLor.ViewModels
{
    class DevprofileViewModel:BaseViewModel
    {
        int m_clientId;
        public ObservableCollection<Av_DevProfile> Devprofiles { set; get; }
        public DevprofileViewModel(int clientId)
        {
            m_clientId = clientId;
            Devprofiles = new ObservableCollection<Av_DevProfile>();
            this.InitializeData();
        }
        /// <summary>
        /// Appends without clearing first, so a second call adds the returned records again.
        /// </summary>
        internal void InitializeData()
        {
            var devprofileAccess = new DevprofileAccess();
            foreach (var item in devprofileAccess.GetlAllItems(m_clientId))
            {
                Devprofiles.Add(item);
            }
        }
    }
}
