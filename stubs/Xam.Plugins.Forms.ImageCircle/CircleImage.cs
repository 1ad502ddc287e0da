// Stand-in for the Xam.Plugins.Forms.ImageCircle package: an image that a phone would clip to
// a circle.
using Xamarin.Forms;

namespace ImageCircle.Forms.Plugin.Abstractions
{
    public class CircleImage : Image
    {
    }
}
