/*
 * Gives derived view models a PropertyChanged event and an IsBusy flag that raises it.
 */
using System.ComponentModel;

namespace PriviLor.ViewModels
{
    /// <summary>
    /// Raises PropertyChanged for the view models that derive from it.
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool m_isBusy;

        public bool IsBusy
        {
            get { return m_isBusy; }
            // Raises the event on every set, even when the value is unchanged.
            set
            {
                m_isBusy = value;
                NotifyPropertyChanged(nameof(IsBusy));
            }
        }

        public void NotifyPropertyChanged(string propertyName)
        {
            // The null check skips the call when nothing is subscribed. The name is passed as
            // given, so callers use nameof to keep it matching the property.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
