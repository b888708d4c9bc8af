/*
 * A Picker that binds to a list of objects and a selected object rather than to strings and an
 * index. Setting ItemsSource or DisplayProperty rebuilds the text rows, using the named property
 * of each object or, without one, its ToString. Choosing a row copies the matching object into
 * SelectedItem, and setting SelectedItem finds the matching row and selects it. The sync runs both
 * ways, through the SelectedIndexChanged event and the SelectedItem change callback, so each path
 * ends by setting the other.
 */
using System;
using System.Collections;
using System.Reflection;

using Xamarin.Forms;

namespace PriviLor.Mobile.ExtendedControls
{
    public class ExtendedPicker : Picker
    {
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create("SelectedItem", typeof(object), typeof(ExtendedPicker), default(object), propertyChanged: OnSelectedItemChanged, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The bindable type is IEnumerable, but the ItemsSource wrapper casts to IList. The bound
        /// value must therefore implement IList for the getter and the indexing in
        /// OnSelectedIndexChanged.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(IEnumerable), typeof(ExtendedPicker), default(IEnumerable), propertyChanged: OnItemsSourceChanged, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty DisplayPropertyProperty =
            BindableProperty.Create("DisplayProperty", typeof(string), typeof(ExtendedPicker), default(string), propertyChanged: OnDisplayPropertyChanged, defaultBindingMode: BindingMode.TwoWay);

        //---------------------------------------------------------
        // Properties
        //---------------------------------------------------------


        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public string DisplayProperty
        {
            get { return (string)GetValue(DisplayPropertyProperty); }
            set { SetValue(DisplayPropertyProperty, value); }
        }

        public ExtendedPicker() : base()
        {
            // The handler is attached once here, so every index change, whether by the user or
            // from code, updates SelectedItem.
            this.SelectedIndexChanged += this.OnSelectedIndexChanged;
        }

        //------------------------------------------------------
        // Events
        //------------------------------------------------------

        void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1, as after Items.Clear, or one past the end of ItemsSource clears
            // SelectedItem to null. Otherwise the element at the same position is taken, which
            // works because Items and ItemsSource are filled in the same order.
            if (SelectedIndex < 0 || SelectedIndex > ItemsSource.Count - 1)
            {
                SelectedItem = null;
            }
            else
            {
                this.SelectedItem = this.ItemsSource[SelectedIndex];
            }
        }

        private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = (ExtendedPicker)bindable;

            // The property already holds newValue when this callback runs, so this assignment
            // stores the same value again.
            picker.SelectedItem = newValue;

            if (picker.ItemsSource != null && picker.SelectedItem != null)
            {
                int i = 0;
                // The first item that DetailedCompare matches is selected, so an equal copy of a
                // list element selects that element's row. If nothing matches, SelectedIndex is
                // left as it was.
                foreach (var item in picker.ItemsSource)
                {
                    if (DetailedCompare(item, picker.SelectedItem))
                    {
                        // Changing SelectedIndex raises SelectedIndexChanged, which then stores
                        // the list's own element as SelectedItem.
                        picker.SelectedIndex = i;
                        return;
                    }
                    i++;
                }
            }
            else
            {
                // With no source or a null selection, the picker shows nothing selected.
                picker.SelectedIndex = -1;
            }
        }

        private static void OnDisplayPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = (ExtendedPicker)bindable;

            picker.DisplayProperty = (string)newValue;

            loadItemsAndSetSelected(bindable);
        }

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = (ExtendedPicker)bindable;

            picker.ItemsSource = (IList)newValue;

            loadItemsAndSetSelected(bindable);
        }

        private static void loadItemsAndSetSelected(BindableObject bindable)
        {
            var picker = (ExtendedPicker)bindable;            

            // The text items are rebuilt from scratch; clearing them clears the selection, so the
            // selected item is put back once the items are added again.
            var selected = picker.SelectedItem;
            picker.Items.Clear();

            if (picker.ItemsSource != null)
            {
                PropertyInfo dispProperty = null;
                int i = 0;

                foreach (var item in picker.ItemsSource)
                {
                    string itemString = string.Empty;

                    if (picker.DisplayProperty != null)
                    {
                        if (dispProperty == null)
                        {
                            // The property is looked up once, on the first item's type, and reused
                            // for every item, so all items are expected to share that type. A
                            // missing property name throws at once. For example, DisplayProperty
                            // "ItemDescription" over NormalAbnormalList gives the rows Normal,
                            // Abnormal and -.
                            dispProperty = item.GetType().GetRuntimeProperty(picker.DisplayProperty);
                            if (dispProperty == null)
                            {
                                throw new Exception(picker.DisplayProperty + " is not a property of " + item.GetType().FullName);
                            }
                        }
                        itemString = dispProperty.GetValue(item).ToString();
                    }
                    else
                    {
                        itemString = item.ToString();
                    }
                    picker.Items.Add(itemString);
                    // Both sides are typed object, so this is a reference comparison, and only the
                    // very same instance picks its index here.
                    if (picker.SelectedItem != null && picker.SelectedItem == item)
                    {
                        picker.SelectedIndex = i;
                    }
                    i++;
                }
            }
            // Putting the saved item back runs OnSelectedItemChanged when it differs from the
            // current value, and that callback finds the item's row with DetailedCompare.
            picker.SelectedItem = selected;
        }

        private static bool DetailedCompare<T>(T val1, T val2)
        {
            // The result starts as true, so a non-System type with no runtime fields matches any
            // other instance of the same type.
            bool retValue = true;

            try
            {
                // GetType on a null argument throws and is caught below, so a null on either side
                // gives false.
                if (val1.GetType() == val2.GetType())
                {
                    // Types whose namespace starts with System, such as string or int, use their
                    // own Equals. Two separate instances of other types match when all their
                    // fields are equal, even though a reference comparison of them is false.
                    if (val1.GetType().Namespace.StartsWith("System"))
                    {
                        retValue = Object.Equals(val1, val2);
                    }
                    else
                    {
                        // Every runtime field must be equal, including private and backing fields;
                        // two null fields count as equal. The first difference ends the loop.
                        foreach (var field in val1.GetType().GetRuntimeFields())
                        {
                            var val1Value = field.GetValue(val1);
                            var val2Value = field.GetValue(val2);

                            if (!Object.Equals(val1Value, val2Value))
                            {
                                retValue = false;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Items of different types never match.
                    retValue = false;
                }
            }
            catch (Exception e)
            {
                // Any failure during the comparison counts as no match, including a type whose
                // Namespace is null, which makes StartsWith throw.
                retValue = false;
            }
            

            return retValue;
        }
    }
}
