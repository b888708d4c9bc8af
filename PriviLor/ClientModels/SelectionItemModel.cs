namespace PriviLor.ClientModels
{
    /// <summary>
    /// A choice offered in a picker: its id, its text and its place in the list.
    /// </summary>
    public class SelectionItemModel
    {
        public SelectionItemModel()
        {
        }

        public SelectionItemModel(int itemValue, string itemDescription, int displayOrder)
        {
            ItemValue = itemValue;
            ItemDescription = itemDescription;
            DisplayOrder = displayOrder;
        }

        public int ItemValue { get; set; }

        public string ItemDescription { get; set; }

        public int DisplayOrder { get; set; }

        public bool IsBusy { get; set; }
    }
}
