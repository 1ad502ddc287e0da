// Stand-in for the Microsoft.Azure.NotificationHubs package, a push service that is not
// rebuilt: a hub whose registrations are kept as JSON in push-hub.json in the app's data folder
// (LocalApplicationData, which the phone stand-in points at its --data folder). It sends no
// notifications; an update prints the registration's tags.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Azure.NotificationHubs.Messaging;
using Newtonsoft.Json;

namespace Microsoft.Azure.NotificationHubs
{
    public class NotificationHubClient
    {
        readonly string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "push-hub.json");

        NotificationHubClient()
        {
        }

        /// <summary>
        /// This stub ignores both arguments, unlike the library, where they name the namespace and
        /// hub that every later call goes to.
        /// </summary>
        public static NotificationHubClient CreateClientFromConnectionString(string connectionString, string notificationHubPath)
        {
            return new NotificationHubClient();
        }

        /// <summary>
        /// What the Android head calls when it gets a push token: a new registration without tags.
        /// </summary>
        public Task<RegistrationDescription> CreateFcmNativeRegistrationAsync(string fcmRegistrationId)
        {
            // This stub ignores the FCM token, unlike the library, which stores it in the
            // registration it creates.
            var registration = new RegistrationDescription { RegistrationId = Guid.NewGuid().ToString("N") };
            Save(Load().Append(registration));
            return Task.FromResult(registration);
        }

        public Task<IEnumerable<RegistrationDescription>> GetRegistrationsByTagAsync(string tag, int top)
        {
            return Task.FromResult(Load().Where(r => r.Tags.Contains(tag)).Take(top));
        }

        public Task<TRegistrationDescription> GetRegistrationAsync<TRegistrationDescription>(string registrationId) where TRegistrationDescription : RegistrationDescription
        {
            return Task.FromResult((TRegistrationDescription)Find(Load(), registrationId));
        }

        public Task<TRegistrationDescription> UpdateRegistrationAsync<TRegistrationDescription>(TRegistrationDescription registration) where TRegistrationDescription : RegistrationDescription
        {
            var registrations = Load();
            registrations[registrations.IndexOf(Find(registrations, registration.RegistrationId))] = registration;
            Save(registrations);
            Console.WriteLine("[push hub] registration " + registration.RegistrationId + " tags: " + string.Join(", ", registration.Tags));
            return Task.FromResult(registration);
        }

        static RegistrationDescription Find(List<RegistrationDescription> registrations, string registrationId)
        {
            return registrations.FirstOrDefault(r => r.RegistrationId == registrationId)
                ?? throw new MessagingEntityNotFoundException("The registration " + registrationId + " does not exist.");
        }

        List<RegistrationDescription> Load()
        {
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<List<RegistrationDescription>>(File.ReadAllText(path))
                : new List<RegistrationDescription>();
        }

        void Save(IEnumerable<RegistrationDescription> registrations)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(registrations, Formatting.Indented));
        }
    }

    public class RegistrationDescription
    {
        public string RegistrationId { get; set; }

        public ISet<string> Tags { get; set; } = new HashSet<string>();
    }
}

namespace Microsoft.Azure.NotificationHubs.Messaging
{
    public class MessagingEntityNotFoundException : Exception
    {
        public MessagingEntityNotFoundException(string message) : base(message)
        {
        }
    }
}
