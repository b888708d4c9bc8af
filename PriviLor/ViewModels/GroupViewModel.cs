using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriviLor.ViewModels
{
    /// <summary>
    /// One group of a grouped list: its key is the header and the group itself holds the items.
    /// </summary>
    public class GroupViewModel<TKey, TItem> : ObservableCollection<TItem>
    {
        public TKey Key { get; private set; }

        public IList<TItem> GroupedItems
        {
            get { return Items; }
        }

        public GroupViewModel(TKey key, IEnumerable<TItem> items) : base(items)
        {
            Key = key;
        }
    }
}
