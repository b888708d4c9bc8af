/*
 * Looks up one client by id during construction, replacing the blank Av_Client created first with
 * the record ClientAccess.GetItem returns.
 */
using PriviLor.DataAccess;
using PriviLor.ServiceModels;

namespace PriviLor.ViewModels
{
    class ClientInfoViewModel : BaseViewModel
    {
        public Av_Client Client { get; set; }
        public ClientInfoViewModel(int clientId)
        {
            Client = new Av_Client();
            this.InitializeData(clientId);
        }
        private void InitializeData(int clientId)
        {
            var clientAccess = new ClientAccess();
            Client = clientAccess.GetItem(clientId);
        }
    }
}
