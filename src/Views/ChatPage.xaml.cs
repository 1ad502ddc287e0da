/*
 * Shows a chat page whose web view loads an inline HTML document. A script in that document
 * fetches a remote chat widget and opens its chat once the widget has loaded. The HTML is assigned
 * each time the page appears, and the back button closes the page by popping the modal navigation
 * stack.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChatPage : ContentPage
    {
        public ChatPage()
        {
            // Builds the controls declared in XAML, including webView, which OnAppearing needs to
            // be non-null.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Because this runs in OnAppearing, the page reloads on every appearance. The script's
            // load handler sets a done flag, so the chat opens once even if both onload and
            // onreadystatechange fire.
            webView.Source = new HtmlWebViewSource
            {
                Html = @"<html>
                                <body>
                                    <!-- begin SnapEngage code -->
                                    <script type='text/javascript'>
                                        (function () {
                                            var se = document.createElement('script'); se.type = 'text/javascript'; se.async = true;
                                            se.src = 'https://storage.googleapis.com/code.snapengage.com/js/YOUR-SNAPENGAGE-WIDGET-ID.js';
                                            var done = false;
                                            se.onload = se.onreadystatechange = function () {
                                                if (!done && (!this.readyState || this.readyState === 'loaded' || this.readyState === 'complete')) {
                                                    done = true;
                                                    /* Place your SnapEngage JS API code below */
                                                    /* SnapEngage.allowChatSound(true); Example JS API: Enable sounds for Visitors. */
                                                    SnapEngage.startLink()
                                                }
                                            };
                                            var s = document.getElementsByTagName('script')[0]; s.parentNode.insertBefore(se, s);
                                        })();
                                    </script>
                                    <!--end SnapEngage code -->
                                </body>
                                </html>"
            };
        }

        async void GoBack_Clicked(object sender, System.EventArgs e)
        {
            // Pops the modal stack, so this is meant for a page pushed modally.
            await Navigation.PopModalAsync();
        }
    }
}
