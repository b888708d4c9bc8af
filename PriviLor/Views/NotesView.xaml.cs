/*
 * Shows a client's notes as a scrollable stack of grey cards, rebuilt from a fresh NotesViewModel
 * each time the page appears or a note is deleted. Each card shows the note's type, date and text,
 * and locally stored notes also get edit and delete icons. Editing and PopupNotesPage both push a
 * ComposeNotes page. Deleting asks for confirmation, re-reads the note through NotesAccess,
 * removes it only if it is local, and then rebuilds the list.
 */
using System;
namespace PriviLor.Views
{
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using PriviLor.Shared;
    using PriviLor.ServiceModels;
    using PriviLor.DataAccess;
    using PriviLor.ViewModels;


    public partial class NotesView : ContentPage, ICommonView
    {
        /// <summary>
        /// Client whose ClientID selects the notes to show; it is also handed on to every
        /// ComposeNotes page pushed from here.
        /// </summary>
        private Av_Client m_client;

        /// <summary>
        /// Fixed at false, so code using this page through ICommonView sees no create action here.
        /// </summary>
        public bool IsCreateSupported => false;

        #region Constructor
        public NotesView(Av_Client client)
        {
            InitializeComponent();
            m_client = client;
            this.Icon = ExpectConstants.Icons.NotesIcon;
          

        }
        #endregion

        #region OverridenMethods
        /// <summary>
        /// Rebuilds on every appearance, so notes saved on a pushed ComposeNotes page show once
        /// navigation returns here.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            InitializeItemViews();

        }
        #endregion

        /// <summary>
        /// The id is not used; any change triggers a full rebuild of every card.
        /// </summary>
        private void Refresh(int id)
        {
            InitializeItemViews();
        }


        #region MethodsEventHandling
        /// <summary>
        /// Builds the list of note items.
        /// </summary>
        private void InitializeItemViews()
        {
            // The rebuild is queued on the main thread, so this method returns before it runs. The
            // view model is created inside the queued work, so each rebuild reads the notes
            // afresh.
            Device.BeginInvokeOnMainThread(() =>
            {

                NotesViewModel viewModel = new NotesViewModel(m_client.ClientID);

                ScrollView scrollView = new ScrollView();

                // Only iOS gets the extra top margin from ExpectConstants.ViewTopMarginOniOS.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    scrollView.Margin = new Thickness(0, ExpectConstants.ViewTopMarginOniOS, 0, 0);
                }

                StackLayout stackLayout = new StackLayout()
                {
                    Spacing = 7,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                if (viewModel.Notes.Count() > 0)
                {


                    foreach (Av_Note note in viewModel.Notes)
                    {

                        Grid grid = new Grid();

                        grid.Padding = new Thickness(5);
                        grid.RowSpacing = 0;
                        grid.ColumnSpacing = 1;

                        grid.BackgroundColor = Color.FromRgb(227, 227, 227);

                        // Rows are 18 units for the type, 18 for the date, then the text takes the
                        // rest. Columns are one star column followed by two 50-unit columns that
                        // hold the icons for local notes.
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(18) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(18) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });


                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Absolute) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Absolute) });


                        Label noteTypeLabel = new Label
                        {
                            
                            Text = note.NoteTypeDescription
                        };

                        Label noteDateLabel = new Label
                        {
                            FontSize=10.0,
                            TextColor = ExpectConstants.LIGHT_TEXT_COLOR,
                            Text = note.NoteDate.Value.ToString("dd/MM/yyyy")
                        };

                        Label noteTextLabel = new Label
                        {
                            Style = new Style(typeof(Label)),
                            LineBreakMode = LineBreakMode.WordWrap,
                            Text = note.Note,
                        };

                        // Makes this ad hoc style inherit from the resource keyed DetailsLabel,
                        // which is looked up dynamically.
                        noteTextLabel.Style.BaseResourceKey = "DetailsLabel";

                        // Arguments are left, right, top, bottom with exclusive ends, so each
                        // label spans columns 0 and 1 of one row: type in row 0, date in row 1,
                        // text in row 2.
                        grid.Children.Add(noteTypeLabel, 0, 2, 0, 1);
                        grid.Children.Add(noteDateLabel, 0, 2, 1, 2);
                        grid.Children.Add(noteTextLabel, 0, 2, 2, 3);
                       

                        if (note.Local)
                        {

                            // A fourth, 30-unit row is added only for local notes, to hold the two
                            // icons.
                            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });

                            Style imageStyle = new Style(typeof(Image));
                            imageStyle.Setters.Add(Image.WidthRequestProperty, 30);
                            imageStyle.Setters.Add(Image.HeightRequestProperty, 30);
                            imageStyle.Setters.Add(Image.VerticalOptionsProperty, LayoutOptions.Start);

                            Image editImage = new Image() { Source = ExpectConstants.Icons.EditIcon, Margin = new Thickness(10, 0, 0, 0) };
                            Image deleteImage = new Image() { Source = ExpectConstants.Icons.DeleteIcon, Margin = new Thickness(10, 0, 0, 0) };
                            editImage.Style = imageStyle;
                            deleteImage.Style = imageStyle;

                            // Each closure captures its own foreach variable, so a tap passes that
                            // card's RowId.
                            deleteImage.GestureRecognizers.Add(new TapGestureRecognizer()
                            {
                                Command = new Command(() => ItemDeleteClicked(note.RowId)),
                                NumberOfTapsRequired = 1
                            });

                            editImage.GestureRecognizers.Add( new TapGestureRecognizer() {
                                Command = new Command(async () => {
                                    var noteView = new ComposeNotes(m_client,7,note.RowId);
                                    await Navigation.PushAsync(noteView,true);
                                }),
                                NumberOfTapsRequired = 1                        
                            });

                           
                            // Edit sits in column 1 and delete in column 2 of row 3, leaving the
                            // star column of that row empty.
                            grid.Children.Add(editImage, 1, 2, 3, 4);
                            grid.Children.Add(deleteImage, 2, 3, 3, 4);

                        }
                 
                        stackLayout.Children.Add(grid);
                    }

                }
                else
                {
                    // With no notes, the stack holds only a centred NOTHING_TO_DISPLAY label.
                    stackLayout.Children.Add(new Label()
                    {
                        Text = viewModel.NOTHING_TO_DISPLAY,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.CenterAndExpand
                    });

                }
                scrollView.Content = stackLayout;
                // Replaces the whole page content, discarding the previous cards.
                this.Content = scrollView;

            });

        }

        /// <summary>
        /// Deletes the item if action confirmed.
        /// </summary>
        /// <param name="rowId">Row id of the note.</param>
        async void ItemDeleteClicked(int rowId)
        {

            // DisplayAlert yields true only when OK is chosen; Cancel ends the handler.
            var confirmed = await DisplayAlert("Warning", "Delete Notes ?", "OK", "Cancel");

            if (confirmed)
            {
                NotesAccess access = new NotesAccess();

                // Rereads the note from storage, so the Local check uses stored data rather than
                // the card's copy.
                var item = access.GetItem(rowId);
                if (item.Local)
                {
                    
                    // Rebuilds only when DeleteLocalItem reports more than zero rows affected;
                    // zero leaves the cards unchanged.
                    if(access.DeleteLocalItem<Av_Note>(item.RowId)>0){
                       Refresh(rowId);
                    }

                }
                else{
                    
                    // A non-local note is kept, and the user is only told why.
                    await DisplayAlert("Warning", "Synchronised note can't be deleted.", "OK");                
                }
            } 
        }

        public void PopupNotesPage(int noteType)
        {
            // Passes null as the row id, unlike the edit path, which passes an existing note's
            // RowId.
            var noteView = new ComposeNotes(m_client, noteType, null);
            Navigation.PushAsync(noteView);
        }

        public void PopupCreatePage()
        {

        }
        #endregion

    }

}
