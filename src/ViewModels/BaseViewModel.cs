/*
 * Gives view models a Title that raises PropertyChanged on every set, even when the value is
 * unchanged, and a helper that raises the event for any property name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JalbeNex.app.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts empty, not null.
        /// </summary>
        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
