/*
 * Reports whether Android has an active network, and registers itself as the Xamarin.Forms
 * dependency for INetworkConnection.
 */
using Android.Net;
using PriviLor.Interface;

[assembly: Xamarin.Forms.Dependency(typeof(PriviLor.Droid.NetworkConnectivity))]

namespace PriviLor.Droid
{
    class NetworkConnectivity : INetworkConnection
    {
        /// <summary>
        /// Holds the result of the last CheckNetworkConnection call and starts as false, so callers
        /// must call the check before reading it.
        /// </summary>
        public bool IsConnected { get; set; }

        public void CheckNetworkConnection()
        {
            ConnectivityManager connectivityManager = (ConnectivityManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.ConnectivityService);
            NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
            // ActiveNetworkInfo is null when there is no active network, and a connection still
            // being set up counts as connected.
            if (activeConnection != null && activeConnection.IsConnectedOrConnecting)
            {
                IsConnected = true;
            }
            else
            {
                IsConnected = false;
            }
        }
    }
}
