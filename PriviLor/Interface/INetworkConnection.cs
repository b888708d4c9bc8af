/*
 * Declares a connectivity flag and a call that checks the network connection.
 */
namespace PriviLor.Interface
{
    public interface INetworkConnection
    {
        bool IsConnected { get; }

        void CheckNetworkConnection();
    }
}
