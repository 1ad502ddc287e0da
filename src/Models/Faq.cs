/*
 * Holds an FAQ's question, answer and category. Only IsAnswerVisible raises PropertyChanged, so
 * bound views see changes to that flag but not to the other properties.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JalbeNex.app.Models
{
    public class Faq : INotifyPropertyChanged
    {
        public string Question { get; set; }

        public string Answer { get; set; }

        public int FaqCategoryId { get; set; }

        public string FaqCategory { get; set; }

        bool isAnswerVisible;
        public bool IsAnswerVisible
        {
            get { return isAnswerVisible; }
            set
            {
                // The event is raised on every set, even when the value has not changed.
                isAnswerVisible = value;
                OnPropertyChanged("IsAnswerVisible");

            }
        }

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
