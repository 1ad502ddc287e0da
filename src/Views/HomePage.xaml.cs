/*
 * Shows the timeline entries for one day, grouped by time of day, and lets the user page between
 * days, open an entry's details, tick entries off and toggle reminders. The shown day is the sum
 * of the instance field day, taken from App.GetDays, and the static OffsetDayBy. Every tap that
 * changes either one calls BindTimelineInstructions, which rebuilds the grouped list from
 * App.TimelineEntries and App.CompletedEntries. OnAppearing also rebinds when App.GetDays has
 * changed, and runs its one-time setup only while grouped is still null. Checkbox changes update
 * App.CompletedEntries and write it to the app properties as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Plugin.InputKit.Shared.Controls;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalbeNex.app.Models;
using System.Collections.ObjectModel;
using Plugin.Settings;
using Newtonsoft.Json;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Null until the first bind, so OnAppearing uses null to mean the page has not been set up
        /// yet; each bind replaces it with a new collection.
        /// </summary>
        ObservableCollection<GroupedTimelineEntry> grouped { get; set; }

        /// <summary>
        /// Read once when the page is built; OnAppearing compares it with a fresh App.GetDays value
        /// to tell whether it must rebind.
        /// </summary>
        private int day = App.GetDays();
        /// <summary>
        /// Static, so the offset outlives this page instance; with day 5 and offset -2, the list
        /// shows day 3.
        /// </summary>
        public static int OffsetDayBy { get; set; }

        public HomePage()
        {
            InitializeComponent();

            // Clearing the selection leaves no row highlighted, so the same row can be tapped
            // again.
            listView.ItemTapped += async (sender, e) =>
           {
               ((ListView)sender).SelectedItem = null;
               var item = (TimelineEntry)e.Item;

               if (e.Item == null)
                   return;

               // Entries with neither Dosage nor Description ignore taps.
               if (item.Dosage != null || item.Description != null)
               {
                   // A description naming youtube.com is handed whole to the video popup; any
                   // other description goes in a plain alert titled with the entry's Text.
                   if (item.Description != null && item.Description.Contains("youtube.com"))
                       await PopupNavigation.Instance.PushAsync(new VideoPopupPage(item.Description));
                   else
                       await DisplayAlert(item.Text, item.Description, "OK");
               }
           };

            var alarmTapRecognizer = new TapGestureRecognizer();
            alarmTapRecognizer.Tapped += (sender, e) =>
            {
                if (CrossSettings.Current.GetValueOrDefault("RemindersSet", false))
                {
                    TurnOffReminders();
                }
                else
                {
                    TurnOnReminders(day);
                }
            };
            alarmIcon.GestureRecognizers.Add(alarmTapRecognizer);

            var previousDayRecognizer = new TapGestureRecognizer();
            // Steps one day back.
            previousDayRecognizer.Tapped += (sender, e) =>
            {
                // The offset stays decremented even when the modal page opens instead of a rebind.
                OffsetDayBy--;

                // With day 0 and offset 0, one tap makes the offset -1; the sum is -1, so the
                // pre-surgery page opens.
                if (day + OffsetDayBy < 0)
                {
                    Navigation.PushModalAsync(new PreSurgeryMainPage());
                }
                else
                {
                    BindTimelineInstructions();
                }
            };
            previousDay.GestureRecognizers.Add(previousDayRecognizer);

            var nextDayRecognizer = new TapGestureRecognizer();
            // Steps one day forward.
            nextDayRecognizer.Tapped += (sender, e) =>
            {
                // There is no upper limit; a day with no entries shows the empty-day text.
                OffsetDayBy++;
                BindTimelineInstructions();
            };
            nextDay.GestureRecognizers.Add(nextDayRecognizer);

            var resetDayRecognizer = new TapGestureRecognizer();
            // Returns to today.
            resetDayRecognizer.Tapped += (sender, e) =>
            {
                OffsetDayBy = 0;
                BindTimelineInstructions();
            };
            resetDay.GestureRecognizers.Add(resetDayRecognizer);
        }

        private void TurnOnReminders(int day)
        {
            alarmIcon.Source = "alarmOn.png";
            DisplayAlert("Done", "Reminders are all set.", "OK");
            CrossSettings.Current.AddOrUpdateValue("RemindersSet", true);
        }

        private void TurnOffReminders()
        {
            alarmIcon.Source = "alarmOff.png";
            DisplayAlert("Done", "You won't receive reminders.", "OK");
            CrossSettings.Current.AddOrUpdateValue("RemindersSet", false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Rebinding here keeps the list in step when App.GetDays returns a new value between
            // appearances.
            if (day != App.GetDays())
            {
                day = App.GetDays();
                BindTimelineInstructions();
            }

            // Runs on every appearance, before the first-appearance check.
            App.GetDataFromStorage();

            // Later appearances stop here; the rest runs on the first appearance only.
            if (grouped != null)
                return;

            // A missing setting counts as on and is then stored as true, so reminders are on
            // unless the user turned them off.
            if (CrossSettings.Current.GetValueOrDefault("RemindersSet", true))
            {
                CrossSettings.Current.AddOrUpdateValue("RemindersSet", true);
                alarmIcon.Source = "alarmOn.png";
            }
            else
            {
                alarmIcon.Source = "alarmOff.png";
            }

            BindTimelineInstructions();

            var payload = CrossSettings.Current.GetValueOrDefault("NotificationPayload", string.Empty);
            // Cleared at once, so a payload is shown no more than once.
            CrossSettings.Current.AddOrUpdateValue("NotificationPayload", string.Empty);

            // The payload is expected as title and message joined by '|'; empty parts are dropped,
            // so an empty payload gives zero parts, and anything but exactly two parts shows
            // nothing.
            var notificationPayload = payload.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            if (notificationPayload.Length == 2)
            {
                DisplayAlert(notificationPayload[0], notificationPayload[1], "OK");
            }
        }

        void BindTimelineInstructions()
        {
            grouped = new ObservableCollection<GroupedTimelineEntry>();

            // Filters on the shown day; GroupBy keeps the groups in the order their TimeOfDay
            // first appears.
            var filteredList = App.TimelineEntries.Where(p => p.Day == (day + OffsetDayBy));

            var grp = filteredList.GroupBy(p => p.TimeOfDay);

            var instructions = grp.ToList();

            dayLabel.Text = (day + OffsetDayBy).ToString();
            // A negative day number is hidden.
            dayLabel.IsVisible = day + OffsetDayBy >= 0;

            foreach (var item in instructions)
            {
                GroupedTimelineEntry entry = new GroupedTimelineEntry()
                {
                    LongName = item.Key
                };

                foreach (var item2 in item)
                {
                    // Only ever sets IsCompleted to true; an entry already marked true stays that
                    // way.
                    if (App.CompletedEntries.Select(p => p.ActivityId).Contains(item2.Id))
                    {
                        item2.IsCompleted = true;
                    }

                    if (item2.Dosage == null && item2.Description == null)
                    {
                        item2.TapLabelShow = false;
                    }
                    else
                    {
                        // Builds a preview from at most nine words plus "...": words 0 and 1, then
                        // words 2 through 8, since count reaches 8 only after the ninth word is
                        // added. A 12-word description keeps 9 words; a one-word description sets
                        // no preview and leaves TapLabelShow as it was.
                        var words = item2.Description?.Split(' ') ?? new string[0];

                        if (words.Length > 1)
                        {
                            item2.LabelText = words[0] + " " + words[1] + " ";
                            var count = 2;
                            foreach (var word in words.Skip(2))
                            {
                                item2.LabelText += word + " ";

                                if (count++ > 7)
                                    break;
                            }

                            item2.LabelText = item2.LabelText.TrimEnd() + "...";
                            item2.TapLabelShow = true;
                        }

                    }

                    // Reset on every bind, so an entry that no longer links to YouTube loses its
                    // play icon.
                    item2.PlayIconShow = false;
                    if (item2.Description != null)
                        item2.PlayIconShow = item2.Description.Contains("youtube.com");

                    entry.Add(item2);
                }

                grouped.Add(entry);
            }

            // With no entries for the day, the empty-day text shows and the alarm icon is
            // disabled.
            dailyInstructionsTxt.IsVisible = grouped.Count == 0;
            alarmIcon.IsEnabled = grouped.Count != 0;

            listView.ItemsSource = grouped;
        }

        private async void SendFeedback_Click(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new NewQuestionPage(new TranslateExtension().Translate("NewQuestionPageTitleLabelAppFeedback"), "feedback@clinic-guide.example", false));
        }

        void OnDisclaimerLabelTapped(object sender, EventArgs args)
        {
            DisplayAlert("Disclaimer", Constants.Disclaimer, "OK");
        }

        async void ToolbarItem_Clicked(System.Object sender, System.EventArgs e)
        {
            await Browser.OpenAsync("https://clinic-guide.example/about");
        }

        void Checkbox_CheckChanged(object sender, EventArgs e)
        {
            var checkbox = (Plugin.InputKit.Shared.Controls.CheckBox)sender;
            // The cell's entry comes from its BindingContext, so this entry object is the same one
            // held in App.TimelineEntries.
            var selectedItem = (TimelineEntry)checkbox.BindingContext;

            // A cell that the list lets go of loses its entry, which unchecks its checkbox.
            if (selectedItem == null)
                return;

            // Branches on the entry's IsCompleted value to add or remove its record in
            // App.CompletedEntries.
            if (selectedItem.IsCompleted)
            {
                // Checking before adding means each Id has at most one record, so the
                // SingleOrDefault call below finds no more than one.
                if (!App.CompletedEntries.Select(p => p.ActivityId).Contains(selectedItem.Id))
                {
                    App.CompletedEntries.Add(new CompletedEntry() { ActivityId = selectedItem.Id });
                }
            }
            else
            {
                CompletedEntry completedEntry = App.CompletedEntries.SingleOrDefault(p => p.ActivityId == selectedItem.Id);
                App.CompletedEntries.Remove(completedEntry);
            }

            // Stored at once, because OnAppearing reloads App.CompletedEntries from the properties.
            App.Current.Properties["CompletedEntries"] = JsonConvert.SerializeObject(App.CompletedEntries);
        }
    }
}
