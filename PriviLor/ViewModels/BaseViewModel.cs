/*
 * Base for the list view models. It gives each one a list of content pages to fill, a page-number
 * string, and two helpers that build either a centred label or a bound message view showing a
 * text. Both helpers fall back to the default message when no text is passed.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using PriviLor.Views;
using PriviLor.ClientModels;

namespace PriviLor.ViewModels
{
    class BaseViewModel : ObservableObject
    {
        internal string NOTHING_TO_DISPLAY = "Nothing to Display";

        public List<ContentPage> Pages {get; private set; }

        /// <summary>
        /// This property holds the page number. ie 1 out of 25
        /// </summary>
        public string PageNumber { get; set; }

        public BaseViewModel()
        {
            Pages = new List<ContentPage>();
        }

        internal CustomMessageView GetCustomeMessageView(string message = null)
        {
            var view = new CustomMessageView();
            var viewModel = new CustomMessageViewModel();
            // A null message takes the default text, while an empty string is kept as given.
            viewModel.CustomMessage = message == null ? NOTHING_TO_DISPLAY : message;
            view.BindingContext = viewModel;
            return view;
        }

        internal Label GetCustomeMessageLabel(string message=null)
        {
            Label lbl = new Label { Text = message ?? NOTHING_TO_DISPLAY };
            lbl.VerticalOptions = LayoutOptions.Center;
            lbl.HorizontalOptions = LayoutOptions.Center;
            return lbl;
        }
    }
}
