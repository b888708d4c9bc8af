/*
 * Event data that carries the client of a tapped card. The client is set once in the constructor
 * and is exposed read-only.
 */
using System;
using Xamarin.Forms;
using PriviLor.ServiceModels;
using PriviLor.Shared;

namespace PriviLor.ExtendedControls
{
    [Obsolete]
    public class CardTappedEventArgs : EventArgs
    {
        private Av_Client _client;

        public Av_Client Client
        {
            get { return _client; }
        }

        public CardTappedEventArgs(Av_Client client)
            : base()
        {
            _client = client;
        }
    }
}
