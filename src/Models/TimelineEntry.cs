/*
 * Holds one timeline instruction that is deserialized from JSON and bound by the UI. Only
 * HasToggle, IsCompleted, TapLabelShow, LabelText and PlayIconShow raise PropertyChanged when set.
 * The other members are plain auto-properties, so a binding does not see later changes to them.
 * Each notifying setter stores the value and then raises the event under its own property name,
 * even when the value is unchanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Xamarin.Forms;


namespace JalbeNex.app.Models
{
    public class TimelineEntry : INotifyPropertyChanged
    {
		public int Id { get; set; }

		public int Day { get; set; }

        public string Text { get; set; }

        public string Dosage { get; set; }

        public int DosageRowHeight { get; set; }

        public string Description { get; set; }

        public int DescriptionRowHeight { get; set; } 

        public string TimeOfDay { get; set; }	//morning/afternoon etc.

        public String EmojiCode { get; set; }

        public int Order { get; set; }

		bool hasToggle;
		public bool HasToggle
		{
            get { return hasToggle; }
            set
            {
                hasToggle = value;
                OnPropertyChanged("HasToggle");

            }
        }

        bool isCompleted;
		public bool IsCompleted
		{
            get { return isCompleted; }
            set
            {
                isCompleted = value;
                OnPropertyChanged("IsCompleted");

            }
		}

        bool tapLabelShow;
        public bool TapLabelShow
        {
            get { return tapLabelShow; }
            set
            {
                tapLabelShow = value;
                OnPropertyChanged("TapLabelShow");

            }
        }

        string labelText;
        public string LabelText
        {
            get { return labelText; }
            set
            {
                labelText = value;
                OnPropertyChanged("LabelText");

            }
        }

        bool playIconShow;
        public bool PlayIconShow
        {
            get { return playIconShow; }
            set
            {
                playIconShow = value;
                OnPropertyChanged("PlayIconShow");

            }
        }




        /// <summary>
        /// Setters pass the name explicitly; a caller that passes no argument gets its own member
        /// name through CallerMemberName. With no subscribers the call does nothing.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

    }

}
