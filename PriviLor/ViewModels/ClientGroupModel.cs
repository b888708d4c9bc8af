/*
 * One home-screen bucket of clients: a key, a total the caller raises with each client it adds,
 * and a client collection the constructor creates empty.
 */
using PriviLor.ServiceModels;
using System.Collections.ObjectModel;

namespace PriviLor.ViewModels
{
    class ClientGroupModel
    {
        public string GroupKey { get; set; }
        public int GroupTotal { get; set; }
        public ObservableCollection<Av_Client> GroupClients { get; set; }
        public ClientGroupModel()
        {
            GroupClients = new ObservableCollection<Av_Client>();
        }
    }
}
