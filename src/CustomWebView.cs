/*
 * A WebView with a bindable string Uri (default null) for XAML binding; this class only stores the
 * value through UriProperty.
 */
using Xamarin.Forms;

namespace JalbeNex.app
{
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(
				propertyName: "Uri",
				returnType: typeof(string),
				declaringType: typeof(CustomWebView),
				defaultValue: default(string));

        public string Uri
        {
            set { SetValue(UriProperty, value); }
            get { return (string)GetValue(UriProperty); }
        }
        
    }
}
