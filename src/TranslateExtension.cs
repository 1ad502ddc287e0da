using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using JalbeNex.app.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppResources = JalbeNex.app.Resx.AppResources;

namespace JalbeNex.app
{
    /// <summary>
    /// String translation extension.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        /// <summary>
        /// The name of the resource containing your Neutral (meaning no culture)
        /// content.
        /// </summary>
        
        private const string ResourceId = "JalbeNex.app.Resx.AppResources";

        #region Private Properties

        /// <summary>
        /// Creates the resource manager once for all instances. The Lazy&lt;T&gt;
        /// type ensures the the resource manager is created in a threadsafe manner.
        /// </summary>
        static readonly Lazy<ResourceManager> ResMgr = new Lazy<ResourceManager>(
            () => new ResourceManager(ResourceId,
            typeof(TranslateExtension).GetTypeInfo().Assembly));

        /// <summary>
        /// The culture used for lookups. On iOS and Android it is taken from the
        /// language chosen on the login page.
        /// </summary>
        readonly CultureInfo ci;

        #endregion Private Properties

        /// <summary>
        /// The default constructor.
        /// </summary>
        public TranslateExtension()
        {
            // On other platforms ci stays null, so lookups use the current UI culture.
            if (Device.RuntimePlatform == Device.iOS ||
                Device.RuntimePlatform == Device.Android)
            {
                // Throws if LoginPage.Language is null or not a known culture name, which breaks
                // loading of any XAML using this extension.
                var ci = new CultureInfo(LoginPage.Language);
                // Global side effect: every new instance resets the culture for all generated
                // AppResources accessors, not only this lookup.
                AppResources.Culture = ci;
                this.ci = ci;
            }
        }

        #region Public Properties

        /// <summary>
        /// The text you wish to have translated. This usually refers to a key
        /// inside a localization resource, which is a dictionary containing your
        /// localized text using your specified language culture as the key.
        /// </summary>
        public string Text { get; set; }

        #endregion Public Properties

        #region IMarkupExtension Implementation

        /// <summary>
        /// Returns a text value from an automatically generated
        /// enummerator (based on your *.resx localization files).
        /// </summary>
        /// <param name="serviceProvider">Service provider.</param>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A missing Text gives an empty string rather than null, so bound labels never receive
            // null.
            if (Text == null)
                return string.Empty;

            var translation = ResMgr.Value.GetString(Text, ci);

            // An unknown key falls back to the key itself, so untranslated entries show their key
            // text.
            if (translation == null)
                translation = Text;

            return translation;
        }

        /// <summary>
        /// Simplified use of the translate extension from code.
        /// </summary>
        /// <returns>The translate.</returns>
        /// <param name="text">Text.</param>
        public string Translate(string text)
        {
            // Unlike ProvideValue, there is no fallback; an unknown key returns null.
            return text == null ? null : ResMgr.Value.GetString(text, ci);
        }

        #endregion IMarkupExtension Implementation
    }
}
