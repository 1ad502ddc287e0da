/*
 * Shows a document in a modal page: the constructor passes the URI to the pdfViewer control, and
 * the toolbar item closes the modal.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentViewerPage : ContentPage
    {
        public DocumentViewerPage(string uri)
        {
            InitializeComponent();

            pdfViewer.Uri = uri;
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // The pop is not awaited, so the handler returns at once.
            Navigation.PopModalAsync();
        }
    }
}
