// Stand-in for Plugin.InputKit's CheckBox: a view holding a bindable IsChecked that raises
// CheckChanged whenever the value changes.
using System;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class CheckBox : View
    {
        public enum CheckType { Box, Check }

        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(
            nameof(IsChecked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).CheckChanged?.Invoke(bindable, EventArgs.Empty));

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public CheckType Type { get; set; }

        public Color BorderColor { get; set; }

        public event EventHandler CheckChanged;
    }
}
