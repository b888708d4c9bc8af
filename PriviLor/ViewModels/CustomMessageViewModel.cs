/*
 * Holds one message string in a backing field; the setter stores it without raising any
 * property-change notification.
 */
using PriviLor.DataAccess;
using PriviLor.Shared;

namespace PriviLor.ViewModels
{
    class CustomMessageViewModel : BaseViewModel
    {
        private string _customMessage;
        public string CustomMessage
        {
            get { return _customMessage; }
            set 
            {
                _customMessage = value;

            }
        }
    }
}
