using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JalbeNex.app.Models;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RestrictionsPage : ContentPage
    {
        private List<RestrictedActivity> restrictedActivities;

        public RestrictionsPage()
        {
            InitializeComponent();

            listView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                {
                    return;
                }

                var i = e.Item as RestrictedActivity;
                DisplayAlert(i.Title, i.Description, "OK");

                //Deselect Item
                ((ListView)sender).SelectedItem = null;
            };

            picker.SelectedIndexChanged += Picker_SelectedIndexChanged;
        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            string selected = (string)picker.SelectedItem;
            if (selected != null)
            {
                if (selected == "All")
                {
                    restrictedActivities = new List<RestrictedActivity>(App.RestrictedActivities.OrderBy(p => p.Order).ThenBy(p => p.DaysTo).ToList());
                }
                else
                {
                    restrictedActivities = new List<RestrictedActivity>(App.RestrictedActivities.Where(p => p.Category == selected).OrderBy(p => p.Order).ThenBy(p => p.DaysTo).ToList());
                }

                listView.ItemsSource = restrictedActivities;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Each activity's Order, DaysTo, Icon, TextColor and Note are rewritten from this day
            // count on every appearance, so the list and picker filter always sort by freshly
            // computed values.
            int days = App.GetDays();
            contentPage.Title = new TranslateExtension().Translate("HomePageDayLabel") + " " + days.ToString();

            foreach (RestrictedActivity samp in App.RestrictedActivities)
            {
                // Red is tested before yellow, so an activity whose red and yellow ranges overlap
                // shows as forbidden. Ranges are inclusive: with RedTo 14 on day 14, DaysTo is 0
                // and the note reads "Avoid for today".
                if (days >= samp.RedFrom && days <= samp.RedTo)
                {
                    samp.Order = 3;
                    samp.DaysTo = samp.RedTo - days;
                    samp.Icon = "ban.png";
                    samp.TextColor = "#ffad99";
                    samp.Note = string.Format("Avoid for {0} more days", samp.DaysTo);

                    if (samp.DaysTo == 1)
                    {
                        samp.Note = string.Format("Avoid for {0} more day", samp.DaysTo);
                    }
                    if (samp.DaysTo == 0)
                    {
                        samp.Note = "Avoid for today";
                    }
                }
                else if (days >= samp.YellowFrom && days <= samp.YellowTo)
                {
                    samp.Order = 2;
                    samp.DaysTo = samp.YellowTo - days;
                    samp.Icon = "warning.png";
                    samp.TextColor = "#ffff99";
                    samp.Note = string.Format("Caution for {0} more days", samp.DaysTo);

                    if (samp.DaysTo == 1)
                    {
                        samp.Note = string.Format("Caution for {0} more day", samp.DaysTo);
                    }
                    if (samp.DaysTo == 0)
                    {
                        samp.Note = "Caution for today";
                    }
                }
                else if (days >= samp.GreenFrom)
                {
                    // DaysTo is not reset here, so among green items the ThenBy keeps ordering by
                    // a leftover count.
                    samp.Order = 1;
                    samp.Icon = "ok.png";
                    samp.TextColor = "#99ffbb";
                    // Day 10 with GreenFrom 7 gives "OK since 3 days ago"; the checks below turn 1
                    // and 0 into yesterday and today.
                    samp.Note = string.Format("OK since {0} days ago", days - samp.GreenFrom);

                    if ((days - samp.GreenFrom) == 1)
                    {
                        samp.Note = string.Format("OK since yesterday");
                    }
                    if ((days - samp.GreenFrom) == 0)
                    {
                        samp.Note = "OK since today";
                    }
                }
            }

            // Order 1 sorts green first, then yellow, then red; within a level the fewest
            // remaining days come first.
            listView.ItemsSource = App.RestrictedActivities.OrderBy(p => p.Order).ThenBy(p => p.DaysTo);

            var list = new List<string>();
            // "All" is matched by this literal in Picker_SelectedIndexChanged, so both strings
            // must stay identical.
            list.Add("All");

            foreach (RestrictedActivity samp in App.RestrictedActivities)
            {
                // Categories keep the order of their first appearance and each is listed once.
                if (!list.Contains(samp.Category))
                {
                    list.Add(samp.Category);
                }
            }

            // Replacing ItemsSource can clear the selection, so the picker may show no category
            // after every return to the page.
            picker.ItemsSource = list;
        }

        private async void SendFeedback_Click(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NewQuestionPage(new TranslateExtension().Translate("NewQuestionPageTitleLabelAppFeedback"), "feedback@mail.example", false));
        }
    }
}
