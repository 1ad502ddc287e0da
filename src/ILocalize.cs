/*
 * Declares a contract for reading and setting the app's current culture.
 */
using System.Globalization;

namespace JalbeNex.app
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
        void SetLocale(CultureInfo ci);
    }
}
