using System;
using System.CodeDom.Compiler;
using System.Linq;
using PriviLor.ViewModels;
using PriviLor.Helpers;
using PriviLor.ServiceModels;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
	public partial class LabScanView : CarouselPage, ICommonView
	{
        Av_Client m_client { get; set; }
		/// <summary>
		/// Initializes a new instance of the <see cref="T:PriviLor.Views.LabScanView"/> class.
		/// </summary>
		public LabScanView(Av_Client client)
		{
			InitializeComponent();
            // This must be set before InitializeItemViews, which reads ClientID from it.
            m_client = client;
            InitializeItemViews();
		}
        /// <summary>
        /// Tests the view crash.
        /// </summary>
        void TestViewCrash()
        {
            LabScanViewModel viewModel = new LabScanViewModel(m_client.ClientID, true);
            Children.Add(viewModel.GetCustomeMessageView(null));
        }
        /// <summary>
        /// Initializes the item views.
        /// </summary>
        async void InitializeItemViews()
        {
            // The view model is built on a thread-pool task, so the constructor returns before any
            // page exists; the pages are added on the main thread.
            await System.Threading.Tasks.Task.Run(() => {
                LabScanViewModel viewModel = new LabScanViewModel(m_client.ClientID, true);
                Device.BeginInvokeOnMainThread(() => {
                    // With no notes, a single message page takes their place.
                    if (viewModel.Notes.Count() > 0)
                    {
                        foreach (Av_Note note in viewModel.Notes)
                        {
                            Views.LabScanItemView itemView = new LabScanItemView();
                            itemView.BindingContext = note;
                            // NoteDate must hold a value for every note, or Value throws
                            // InvalidOperationException. The format gives a zero-padded day, month and
                            // four-digit year, with slashes.
                            itemView.Title = note.NoteDate.Value.ToString("dd/MM/yyyy") ;
                            Children.Add(itemView);
                        };
                    }
                    else
                    {
                        Children.Add(viewModel.GetCustomeMessageView(null));
                    }
                    BindingContext = viewModel;
                });
            });
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="T:PriviLor.Views.LabScanView"/> is create supported.
        /// </summary>
        public bool IsCreateSupported {
            get {
                // This screen never supports creating items, so PopupCreatePage does nothing.
                return false;
            }
        }

        /// <summary>
        /// Popups the create page.
        /// </summary>
        public void PopupCreatePage () {
        }
        /// <summary>
        /// Popups the notes page.
        /// </summary>
        /// <param name="noteType">Note type.</param>
        public void PopupNotesPage(int noteType)
        {
            ComposeNotes notesView = new ComposeNotes(m_client, noteType, null);
            Navigation.PushAsync(notesView);
        }
    }
}
