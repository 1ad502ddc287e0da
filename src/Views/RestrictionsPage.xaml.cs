/*
 * Shows the restricted activities for the current day count, marks each by the day window it falls
 * in, and lets the user filter by category or tap an item for its details. OnAppearing writes
 * status fields into the shared App.RestrictedActivities objects, fills the list sorted by Order
 * then DaysTo, and rebuilds the category picker. A picker change later replaces the list with a
 * filtered copy, sorted the same way, built from those same updated objects.
 */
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

            // Tapping an item shows its title and description in an alert; a null item ends the
            // handler early.
            listView.ItemTapped += (sender, e) =>
            {
                if (e.Item == null)
                {
                    return;
                }

                var activity = e.Item as RestrictedActivity;
                DisplayAlert(activity.Title, activity.Description, "OK");

                //Deselect Item
                ((ListView)sender).SelectedItem = null;
            };

            picker.SelectedIndexChanged += Picker_SelectedIndexChanged;
        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The picker holds plain strings, so the selection is cast back to string; null means
            // nothing is selected and the list is left as it is.
            string selected = (string)picker.SelectedItem;
            if (selected != null)
            {
                // "All" must match the first entry added in OnAppearing, otherwise the unfiltered
                // choice would filter by a category named "All".
                if (selected == "All")
                {
                    restrictedActivities = new List<RestrictedActivity>(App.RestrictedActivities.OrderBy(p => p.Order).ThenBy(p => p.DaysTo));
                }
                else
                {
                    restrictedActivities = new List<RestrictedActivity>(App.RestrictedActivities.Where(p => p.Category == selected).OrderBy(p => p.Order).ThenBy(p => p.DaysTo));
                }

                listView.ItemsSource = restrictedActivities;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The same day count drives both the title and every window test below.
            int days = App.GetDays();
            contentPage.Title = new TranslateExtension().Translate("HomePageDayLabel") + " " + days.ToString();

            foreach (RestrictedActivity activity in App.RestrictedActivities)
            {
                // Windows are tested red, then yellow, then green, so where ranges overlap the
                // stricter state wins. For example, with days 10 and a red window of 5 to 12,
                // DaysTo is 2 and the note reads "Avoid for 2 more days".
                if (days >= activity.RedFrom && days <= activity.RedTo)
                {
                    activity.Order = 3;
                    activity.DaysTo = activity.RedTo - days;
                    activity.Icon = "ban.png";
                    activity.TextColor = "#ffad99";
                    activity.Note = string.Format("Avoid for {0} more days", activity.DaysTo);

                    if (activity.DaysTo == 1)
                    {
                        activity.Note = string.Format("Avoid for {0} more day", activity.DaysTo);
                    }
                    if (activity.DaysTo == 0)
                    {
                        activity.Note = "Avoid for today";
                    }
                }
                else if (days >= activity.YellowFrom && days <= activity.YellowTo)
                {
                    activity.Order = 2;
                    activity.DaysTo = activity.YellowTo - days;
                    activity.Icon = "warning.png";
                    activity.TextColor = "#ffff99";
                    activity.Note = string.Format("Caution for {0} more days", activity.DaysTo);

                    if (activity.DaysTo == 1)
                    {
                        activity.Note = string.Format("Caution for {0} more day", activity.DaysTo);
                    }
                    if (activity.DaysTo == 0)
                    {
                        activity.Note = "Caution for today";
                    }
                }
                else if (days >= activity.GreenFrom)
                {
                    activity.Order = 1;
                    activity.Icon = "ok.png";
                    activity.TextColor = "#99ffbb";
                    // With days 10 and GreenFrom 7 the note reads "OK since 3 days ago"; a gap of
                    // 1 or 0 days is reworded below.
                    activity.Note = string.Format("OK since {0} days ago", days - activity.GreenFrom);

                    if ((days - activity.GreenFrom) == 1)
                    {
                        activity.Note = "OK since yesterday";
                    }
                    if ((days - activity.GreenFrom) == 0)
                    {
                        activity.Note = "OK since today";
                    }
                }
            }

            // An ascending sort puts green (1) first, then yellow (2), then red (3), and within a
            // state the smallest DaysTo comes first.
            listView.ItemsSource = App.RestrictedActivities.OrderBy(p => p.Order).ThenBy(p => p.DaysTo);

            // Categories are added in first-seen order after "All", and the Contains check keeps
            // each one once.
            var list = new List<string>();
            list.Add("All");

            foreach (RestrictedActivity activity in App.RestrictedActivities)
            {
                if (!list.Contains(activity.Category))
                {
                    list.Add(activity.Category);
                }
            }

            picker.ItemsSource = list;
        }

        private async void SendFeedback_Click(object sender, EventArgs e)
        {
            // Opens the feedback question page modally with a translated title and a fixed
            // feedback address.
            await Navigation.PushModalAsync(new NewQuestionPage(new TranslateExtension().Translate("NewQuestionPageTitleLabelAppFeedback"), "feedback@mail.example", false));
        }
    }
}
