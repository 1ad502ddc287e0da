/*
 * A ListView subclass that adds no behaviour of its own.
 */
using Xamarin.Forms;

namespace JalbeNex.app
{
    public class CustomListView : ListView
    {
        public CustomListView()
        {
        }

        
    }

    
}
