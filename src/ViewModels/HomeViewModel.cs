/*
 * Sets the page title and a command that opens a fixed web address through Device.OpenUri, which
 * hands it to the device's browser.
 */
using System;
using System.Windows.Input;

using Xamarin.Forms;

namespace JalbeNex.app.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        public HomeViewModel()
        {
            Title = "JalbeNex.app";
            OpenWebCommand = new Command(() => Device.OpenUri(new Uri("https://xamarin.com/platform")));
        }
        public ICommand OpenWebCommand { get; }
    }
}
