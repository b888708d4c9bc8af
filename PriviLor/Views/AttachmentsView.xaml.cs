/*
 * Shows one attachment as an image. When the page appears it creates the attachment service once
 * from the token saved in settings, then fetches the attachment's bytes. If no bytes come back it
 * shows an alert and pops back; otherwise the bytes go to the image through a stream factory. The
 * stream the factory made last is disposed when the page disappears.
 */
using Newtonsoft.Json;
using PriviLor.ClientModels;
using PriviLor.Helpers;
using PriviLor.WebServices;
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviLor.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class AttachmentsView : ContentPage
  {
    /// <summary>
    /// Built on the first appearance and reused on later ones.
    /// </summary>
    private AttachmentService m_service;
    private int m_attachmentId;
    private string m_location;
    private Stream m_stream;

    public AttachmentsView(int attachmentId, string location)
    {
      InitializeComponent();
      m_attachmentId = attachmentId;
      m_location = location;
      this.Appearing += AttachmentView_Appearing;
      this.Disappearing += AttachmentView_Disappearing;
    }

    private void AttachmentView_Disappearing(object sender, EventArgs e)
    {
      // The handler removes itself, so disposal runs only on the page's first disappearance.
      this.Disappearing -= AttachmentView_Disappearing;
      if (m_stream != null)
      {
        m_stream.Dispose();
      }
    }

    private async void AttachmentView_Appearing(object sender, EventArgs e)
    {
      if (m_service == null)
      {
        m_service = new AttachmentService(JsonConvert.DeserializeObject<AuthToken>(Settings.GeneralSettings));
      }

      byte[] imageData = await m_service.getAttachment(m_attachmentId);

      // A null result and a zero-length result are both treated as an unsupported attachment.
      if (imageData == null || imageData.Length == 0)
      {
        await DisplayAlert("INVALID IMAGE", "INVALID IMAGE! ATTACHMENT IS IN UNSUPPORTED FORMAT!", "Ok");
        await Navigation.PopAsync();
        return;
      }

      // The factory hands back a new stream on every call, so the image can be read again; the
      // last one is disposed when the page disappears.
      this.image.Source = ImageSource.FromStream(() => m_stream = new MemoryStream(imageData, false));
    }

    public bool IsCreateSupported
    {
      // Reports that creating is not supported, matching the two methods below that throw.
      get { return false; }
    }

    public void PopupCreatePage()
    {
      throw new NotImplementedException();
    }

    public void PopupNotesPage(int noteType)
    {
      throw new NotImplementedException();
    }
  }
}
