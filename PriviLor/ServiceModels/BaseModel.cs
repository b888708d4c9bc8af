using SQLite;
using System.ComponentModel;

namespace PriviLor.ServiceModels
{
    /// <summary>
    /// Base of every stored record: RowId is the local key SQLite fills in on insert.
    /// </summary>
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        [PrimaryKey, AutoIncrement]
        public int RowId { get; set; }

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
