/*
 * Shows a page with two maps, each centred on a fixed coordinate with one labelled pin, and has a
 * button handler that opens a feedback form as a modal page. The constructor builds the maps, and
 * CreateMap places each one inside a layout container declared in the page's XAML.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationPage : ContentPage
    {
        public LocationPage()
        {
            // This must run before CreateMap, because it assigns clinicMap and guesthouseMap from
            // the XAML.
            InitializeComponent();
            CreateMap(
                clinicMap,
                50.914496,
                5.3449,
                200,
                "Dr. Renmelor",
                "Example Street 34");
            CreateMap(
                guesthouseMap,
                50.9112299,
                5.3502607,
                200,
                "N°7, The Private Guesthouse",
                "Sample Lane 7");
        }

        /// <summary>
        /// The handler is async void because event handlers return void, so exceptions thrown here
        /// don't reach any awaiting caller.
        /// </summary>
        async void SendFeedback_Click(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(
                new NewQuestionPage(
                    "LocationPageAppFeedback",
                    "feedback@app-support.example",
                    false));
        }

        /// <summary>
        /// Each call adds a new Map to the end of element's children, so calling it twice on one
        /// layout stacks two maps.
        /// </summary>
        private void CreateMap(
            StackLayout element,
            double latitude,
            double longitude,
            int radius,
            string label,
            string address)
        {
            var map = new Map
            {
                HeightRequest = 200,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var position = new Position(latitude, longitude);
            // The region is centred on the pin. With radius 200, the view shows roughly 200 metres
            // around it.
            map.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromMeters(radius)));
            var pin = new Pin
            {
                Type = PinType.Place,
                Position = position,
                Label = label,
                Address = address
            };
            map.Pins.Add(pin);
            element.Children.Add(map);
        }
    }
}
