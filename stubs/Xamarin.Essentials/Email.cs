// Stand-in for the parts of Xamarin.Essentials that need a phone: the e-mail composer and the
// browser print what they were given on standard output, the phone stand-in's screen.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.WriteLine("[e-mail composer] to: " + string.Join(", ", message.To ?? new List<string>()) + "; subject: " + message.Subject + "; body: " + message.Body?.Replace(Environment.NewLine, "\\n"));
            return Task.CompletedTask;
        }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine("[browser] " + uri);
            return Task.CompletedTask;
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }
}
