/*
 * Shows the pre-surgery home screen: a day counter, that day's timeline entries grouped by time of
 * day, and checkboxes that record finished entries. Each time the page appears, it reloads stored
 * data, sets the reminder icon from a setting, rebuilds the list and shows any notification
 * payload left in settings. When App.GetDays() is zero or more, tapping the day label raises
 * HomePage.OffsetDayBy and closes this modal. Checkbox changes update
 * App.PreSurgeryCompletedEntries and write it back to App.Current.Properties as JSON.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JalbeNex.app.Models;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Plugin.Settings;
using Xamarin.Essentials;
using Newtonsoft.Json;

namespace JalbeNex.app.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreSurgeryHomePage : ContentPage
    {
        ObservableCollection<GroupedTimelineEntry> grouped { get; set; }

        public PreSurgeryHomePage()
        {
            InitializeComponent();

            InitializeGestureRecognizers();
        }

        void InitializeGestureRecognizers()
        {
            listView.ItemTapped += async (sender, e) => 
            {
                // Clearing the selection keeps the tapped row from staying highlighted while its
                // alert is shown.
                listView.SelectedItem = null;
                TimelineEntry entry = (TimelineEntry)e.Item;
                await DisplayAlert(entry.Text, entry.Description, "OK");
            };

            //Increment day and kill this view
            var tap = new TapGestureRecognizer();
            tap.Tapped += (object sender, EventArgs e) => 
            {
                // This checks App.GetDays() alone, without adding OffsetDayBy, unlike the day
                // check in BindTimelineInstructions.
                if(App.GetDays() >= 0)
                {
                    HomePage.OffsetDayBy++;
                    Navigation.PopModalAsync();
                }
            };

            dayLabel.GestureRecognizers.Add(tap);
        }

        void TurnOnReminders()
        {

        }

        void TurnOffReminders()
        {

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            //Always get latest
            App.GetDataFromStorage();

            // Reminders count as on when the key is missing, and writing true back stores that
            // default.
            if(CrossSettings.Current.GetValueOrDefault("RemindersSet", true))
            {
                CrossSettings.Current.AddOrUpdateValue("RemindersSet", true);
                alarmIcon.Source = "alarmOn.png";
            } 
            else
            {
                alarmIcon.Source = "alarmOff.png";
            }

            BindTimelineInstructions();

            //If we got here with a notification, show it
            var payloadStr = CrossSettings.Current.GetValueOrDefault("NotificationPayload", string.Empty);
            // The payload is cleared as soon as it is read, so its alert shows once and not on
            // every later appearance.
            CrossSettings.Current.AddOrUpdateValue("NotificationPayload", string.Empty);
            // The payload is taken as "title|message". An empty string splits into zero parts and
            // a message with extra pipes into more than two, so neither shows an alert.
            string[] payload = payloadStr.Split('|', StringSplitOptions.RemoveEmptyEntries);
            if(payload.Length == 2) {
                DisplayAlert(payload[0], payload[1], "OK");
            }
        }

        void BindTimelineInstructions()
        {
            // A fresh collection is built on every call and only handed to the list at the end, so
            // the list never shows a half-built set.
            grouped = new ObservableCollection<GroupedTimelineEntry>();

            //We hit the day for surgery
            int day = App.GetDays();
            // When the day shown, today plus HomePage.OffsetDayBy, is the surgery day or later, the
            // pre-surgery list no longer applies, so MainPage is pushed modally; the list below is
            // still built from the same day value.
            if( day + HomePage.OffsetDayBy >= 0)
            {
                Navigation.PushModalAsync(new MainPage());
            }

            // Days before surgery are negative here, so Math.Abs turns the distance into the Day
            // value stored in the timeline. For example, day -5 with offset 2 gives 3.
            var dayOffset = Math.Abs(day + HomePage.OffsetDayBy);

            //entries of the current day, grouped by time of day
            var preSurgeryEntriesGrouped = App.PreSurgeryTimelineEntries
                .Where(p => p.Day == dayOffset)
                .GroupBy(p => p.TimeOfDay)
                .ToList();

            dayLabel.Text = dayOffset.ToString();

            foreach (var group in preSurgeryEntriesGrouped)
            {
                var grp = new GroupedTimelineEntry { LongName = group.Key };

                foreach(var item in group)
                {
                    // Completion is restored by matching the stored ActivityId values against each
                    // entry's Id. An entry with no match keeps whatever IsCompleted value it
                    // already had.
                    if(App.PreSurgeryCompletedEntries.Select(p => p.ActivityId).Contains(item.Id))
                    {
                        item.IsCompleted = true;
                    }

                    if(item.Dosage == null && item.Description == null)
                    {
                        item.TapLabelShow = false;
                    }
                    else
                    {
                        //sets the tappable label for showing long text
                        var splitWords = (item.Description ?? string.Empty).Split(' ');
                        // The preview takes the first two words and then at most seven more. A
                        // 12-word description gives 9 words plus "...", and a 4-word one gives all
                        // 4 plus "...". A one-word description, or a null one with a Dosage,
                        // leaves LabelText and TapLabelShow unchanged.
                        if(splitWords.Length>1)
                        {
                            item.LabelText = $"{splitWords[0]} {splitWords[1]} ";
                            int j = 2;
                            foreach (var word in splitWords.Skip(2))
                            {
                                item.LabelText += $"{word} ";
                                if (j++ > 7)
                                {
                                    break;
                                }
                            }

                            item.LabelText = item.LabelText.TrimEnd() + "...";
                            item.TapLabelShow = true;
                        }
                    }

                    item.PlayIconShow = item.Description != null && item.Description.Contains("youtube.com");

                    grp.Add(item);
                }

                grouped.Add(grp);
            }

            // The placeholder text shows only when the chosen day has no entries.
            dailyInstructionsTxt.IsVisible = grouped.Count == 0;

            listView.ItemsSource = grouped;
        }
        
        async void SendFeedback_Click(object sender, EventArgs e)
        {           
            await Navigation.PushModalAsync(new NewQuestionPage(new TranslateExtension().Translate("NewQuestionPageTitleLabelAppFeedback"), "feedback@recovery-guide.example", false)); 
        }

        void OnDisclaimerLabelTapped(object sender, EventArgs args)
        {
            DisplayAlert("Disclaimer", Constants.Disclaimer, "OK");
        }

        void Checkbox_CheckChanged(object sender, EventArgs e)
        {
            var checkbox = (Plugin.InputKit.Shared.Controls.CheckBox)sender;
            TimelineEntry selectedItem = (TimelineEntry)checkbox.BindingContext;

            // A cell that the list lets go of loses its entry, which unchecks its checkbox.
            if (selectedItem == null)
                return;

            if(selectedItem.IsCompleted) {
                //Only add this entry if it doesnt exist
                if(!App.PreSurgeryCompletedEntries.Select(p => p.ActivityId).Contains(selectedItem.Id))
                {
                    App.PreSurgeryCompletedEntries.Add( new CompletedEntry   {
                        ActivityId = selectedItem.Id
                    });
                }
            }
            else
            {
                var completedEntry = App.PreSurgeryCompletedEntries.SingleOrDefault(p => p.ActivityId == selectedItem.Id);
                App.PreSurgeryCompletedEntries.Remove(completedEntry);
            }

            //Set the values in the JSON array on load so other instances can retrieve
            App.Current.Properties["PreSurgeryCompletedEntries"] = JsonConvert.SerializeObject(App.PreSurgeryCompletedEntries);
        }
    }
}
