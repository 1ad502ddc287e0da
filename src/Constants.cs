/*
 * Shared settings: notification hub connection strings and hub name, the REST URL template, a
 * part-of-day enum, credentials, push subscription tags, per-platform template bodies, a debug tag
 * and the disclaimer text.
 */
using JalbeNex.app.Resx;
using Plugin.DeviceInfo;
using System;

namespace JalbeNex.app
{
    public static class Constants
    {
        public const string ListenConnectionString = "Endpoint=sb://notifhub.example/;SharedAccessKeyName=DefaultListenSharedAccessSignature;SharedAccessKey=<listen-access-key>";

        public const string FullSharedAccessSignature = "Endpoint=sb://notifhub.example/;SharedAccessKeyName=DefaultFullSharedAccessSignature;SharedAccessKey=<full-access-key>";

        public const string NotificationHubName = "JalbeNex.app-notifhub";
                
        public static string RestUrl = "https://{1}.azurewebsites.net/app/{0}";

        /// <summary>
        /// The values start at 1, so default(PartOfDay), which is 0, matches neither member.
        /// </summary>
        public enum PartOfDay
        {
            Morning = 1,
            Evening = 2
        };

        public static string Username = "admin01";
        public static string Password = "<password>";

        public static string[] SubscriptionTags { get; set; } = { "default" };

        /// <summary>
        /// FCM puts the message under data and APNs under aps.alert; $(messageParam) is the
        /// template placeholder that the notification hub fills in at send time.
        /// </summary>
        public static string FCMTemplateBody { get; set; } = "{\"data\":{\"message\":\"$(messageParam)\"}}";

        public static string APNTemplateBody { get; set; } = "{\"aps\":{\"alert\":\"$(messageParam)\"}}";

        public static string DebugTag { get; set; } = "XamarinNotify";

        /// <summary>
        /// This is a static field, so the app version and build are read once, when the type is
        /// first initialized.
        /// </summary>
        public static string Disclaimer = "By using the ‘JalbeNex.app’, you understand that the written documentation as provided by your doctor is definitive and should always be consulted in the first instance. The ‘JalbeNex.app’ is in testing mode and should not be relied upon as a primary source of information. \n\nBy using the ‘JalbeNex.app’, you consent to data being collected for the purposes of evaluation and future development.\n\nApp Version: " +
                    CrossDeviceInfo.Current.AppVersion + ", Build: " + CrossDeviceInfo.Current.AppBuild;
    }
}
