// Stand-in for the ProgressRing.Forms.Plugin package: a progress bar that a phone would draw as
// a ring.
using Xamarin.Forms;

namespace ProgressRingControl.Forms.Plugin
{
    public class ProgressRing : ProgressBar
    {
        public double RingThickness { get; set; }
        public Color RingBaseColor { get; set; }
        public Color RingProgressColor { get; set; }
    }
}
