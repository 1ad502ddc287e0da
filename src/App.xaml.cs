/*
 * Holds the app-wide state (patient, tenant, clinic, timeline entries, FAQs, restricted
 * activities, completed entries, post-operative texts) in static properties and keeps it in
 * Application.Current.Properties as JSON strings. On start it shows the login page, and when a
 * stored flag marks the user as registered it reloads that state and picks the pre-surgery or
 * post-surgery main page from the operation date. On sleep, registered users have their completed
 * entries written back and sent to the server through the TimelineEntryManager built in the
 * constructor. GetDataFromStorage must run before GetDays, because GetDays reads Patient.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JalbeNex.app.Models;
using JalbeNex.app.Resx;
using JalbeNex.app.Services;
using JalbeNex.app.Views;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppResources = JalbeNex.app.Resx.AppResources;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace JalbeNex.app
{
    public partial class App : Application
    {
        /// <summary>
        /// Read from the stored "IsRegistered" property on start; it decides both whether state is
        /// reloaded on start and whether it is saved on sleep.
        /// </summary>
        public static bool IsRegistered { get; set; }

        /// <summary>
        /// Created once in the App constructor, so it exists before OnSleep calls
        /// SaveDataToStorage.
        /// </summary>
        public static TimelineEntryManager TimelineEntryManager { get; private set; }
        /// <summary>
        /// GetDays and SaveDataToStorage both dereference this, so it must be restored before
        /// either runs.
        /// </summary>
        public static Patient Patient { get; set; }
        /// <summary>
        /// Each list is set only when its key exists in Properties; with no key it keeps its
        /// earlier value, which may be null.
        /// </summary>
        public static List<TimelineEntry> TimelineEntries { get; set; }
        public static List<TimelineEntry> PreSurgeryTimelineEntries { get; set; }
        public static List<Faq> Faqs { get; set; }
        public static List<Faq> PreSurgeryFaqs { get; set; }
        public static List<RestrictedActivity> RestrictedActivities { get; set; }
		/// <summary>
		/// On sleep its ActivityId values are joined with commas for the server, e.g. ids 3 and 7
		/// become "3,7".
		/// </summary>
		public static List<CompletedEntry> CompletedEntries { get; set; }
        public static List<CompletedEntry> PreSurgeryCompletedEntries { get; set; }
        public static List<PostOperativeText> PostOperativeTexts { get; set; }

        /// <summary>
        /// Loaded by its own method, GetTenantDataFromStorage, so it can be refreshed without
        /// reloading everything else.
        /// </summary>
        public static Tenant Tenant { get; set; }
        public static Clinic Clinic { get; set; }

        public App()
        {
            InitializeComponent();

            TimelineEntryManager = new TimelineEntryManager(new RestService());
        }

        protected override void OnStart()
        {
            // The login page is set first so that a first run or an unregistered user lands there;
            // it is replaced below only for a stored registered flag.
            MainPage = new LoginPage();

            if (Current.Properties.ContainsKey("IsRegistered"))
            {
                IsRegistered = Convert.ToBoolean(Current.Properties["IsRegistered"]);

                if (IsRegistered)
                {
                    GetDataFromStorage();
                    // A negative value means the operation is still ahead: an operation tomorrow
                    // gives -1 and the pre-surgery page, and one earlier today gives 0 and the
                    // main page.
                    if (GetDays() < 0)
                        MainPage = new PreSurgeryMainPage();
                    else
                        MainPage = new MainPage();
                }
            }
        }

        protected override void OnSleep()
        {
			// Handle when your app sleeps
            if (IsRegistered)
            {
                // Writes the completed-entry lists and sends them to the server before the app may
                // be suspended.
                SaveDataToStorage();                
            }

        }

        protected override void OnResume()
        {
            if (Current.Properties.ContainsKey("Language"))
            {
                // Restores the chosen language so that TranslateExtension instances created after
                // resuming build their culture from it.
                LoginPage.Language = Current.Properties["Language"] as string;
            }
        }

        /// <summary>
        /// Each key is checked and read on its own, so a missing key skips only its own property;
        /// the tenant is loaded last.
        /// </summary>
        public static void GetDataFromStorage()
        {
            if (Application.Current.Properties.ContainsKey("TimelineEntries"))
            {
                TimelineEntries = JsonConvert.DeserializeObject<List<TimelineEntry>>(Application.Current.Properties["TimelineEntries"] as string);
            }

            if (Application.Current.Properties.ContainsKey("PreSurgeryTimelineEntries"))
            {
                PreSurgeryTimelineEntries = JsonConvert.DeserializeObject<List<TimelineEntry>>(Application.Current.Properties["PreSurgeryTimelineEntries"] as string);
            }

            if (Application.Current.Properties.ContainsKey("Faqs"))
            {
                Faqs = JsonConvert.DeserializeObject<List<Faq>>(Application.Current.Properties["Faqs"] as string);
            }

            if (Application.Current.Properties.ContainsKey("PreSurgeryFaqs"))
            {
                PreSurgeryFaqs = JsonConvert.DeserializeObject<List<Faq>>(Application.Current.Properties["PreSurgeryFaqs"] as string);
            }

            if (Application.Current.Properties.ContainsKey("RestrictedActivities"))
            {
                RestrictedActivities = JsonConvert.DeserializeObject<List<RestrictedActivity>>(Application.Current.Properties["RestrictedActivities"] as string);
            }

            if (Application.Current.Properties.ContainsKey("CompletedEntries"))
            {
                CompletedEntries = JsonConvert.DeserializeObject<List<CompletedEntry>>(Application.Current.Properties["CompletedEntries"] as string);
            }

            if (Application.Current.Properties.ContainsKey("PreSurgeryCompletedEntries"))
            {
                PreSurgeryCompletedEntries = JsonConvert.DeserializeObject<List<CompletedEntry>>(Application.Current.Properties["PreSurgeryCompletedEntries"] as string);
            }

            if (Application.Current.Properties.ContainsKey("PostOperativeTexts"))
            {
                PostOperativeTexts = JsonConvert.DeserializeObject<List<PostOperativeText>>(Application.Current.Properties["PostOperativeTexts"] as string);
            }

            if (Application.Current.Properties.ContainsKey("Patient"))
            {
                Patient = JsonConvert.DeserializeObject<Patient>(Application.Current.Properties["Patient"] as string);
            }

            if (Current.Properties.ContainsKey("Clinic"))
            {
                Clinic = JsonConvert.DeserializeObject<Clinic>(Application.Current.Properties["Clinic"] as string);
            }

            if (Application.Current.Properties.ContainsKey("Language"))
            {
                LoginPage.Language = Application.Current.Properties["Language"] as string;
            }

            GetTenantDataFromStorage();
        }

        public static void GetTenantDataFromStorage()
        {
            if (Application.Current.Properties.ContainsKey("Tenant"))
            {
                Tenant = JsonConvert.DeserializeObject<Tenant>(Application.Current.Properties["Tenant"] as string);
            }
        }

        /// <summary>
        /// Only the two completed-entry lists are written here. The server call is not awaited, so
        /// this method returns before it finishes.
        /// </summary>
        public static void SaveDataToStorage()
        {
            Application.Current.Properties["CompletedEntries"] = JsonConvert.SerializeObject(CompletedEntries);
            Application.Current.Properties["PreSurgeryCompletedEntries"] = JsonConvert.SerializeObject(PreSurgeryCompletedEntries);

            // Only the post-surgery list's activity ids are sent; the pre-surgery list is stored
            // locally only.
            TimelineEntryManager.SetCompletedEntriesAsync(Patient.Id, String.Join(",", CompletedEntries.Select(p => p.ActivityId)));
        }

		/// <summary>
		/// Calls to this method are removed outside DEBUG builds. Clearing all properties also
		/// drops the registration flag, so the next start shows the login page.
		/// </summary>
		[Conditional("DEBUG")]
		void CurrentPropertiesClear() 
		{
			Current.Properties.Clear();
		}

        public static int GetDays()
        {
            // Gives whole days since the operation, rounded down: 2.5 days after gives 2, and 6
            // hours before gives -0.25, which floors to -1.
            return (int) Math.Floor((DateTime.Now - Patient.OperationDate).TotalDays);
        }
    }
}
