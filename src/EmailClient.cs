using Xamarin.Essentials;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalbeNex.app
{
    public class EmailClient
    {
        /// <summary>Sends the email.</summary>
        /// <returns>The email.</returns>
        /// <param name="subject">Subject.</param>
        /// <param name="body">Body.</param>
        /// <param name="recipients">Recipients.</param>
        public async Task SendEmail(string subject,string body, List<string> recipients)
        {
            // Every exception is swallowed, so callers cannot tell whether the composer opened.
            // ComposeAsync opens the platform composer and does not send by itself.
            try
            {
                var message = new EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = recipients
                };
                await Xamarin.Essentials.Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                // Email is not supported on this device
            }
            catch (Exception)
            {
                // Some other exception occurred
            }
        }
    }
}
