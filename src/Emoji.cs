/*
 * Builds an emoji string from Unicode code points: ToString converts each with
 * char.ConvertFromUtf32 and concatenates them. Points above 0xFFFF take two chars, and null codes
 * give an empty string.
 */
using System.Text;

namespace JalbeNex.app
{
    public class Emoji
    {
        readonly int[] codes;

        public Emoji(int[] codes)
        {
            this.codes = codes;
        }

        public Emoji(int code)
        {
            codes = new int[] { code };
        }

        public override string ToString()
        {
            var stringBuilder = new StringBuilder(codes != null ? codes.Length : 0);
            if (codes != null)
            {
                foreach (var code in codes)
                {
                    stringBuilder.Append(char.ConvertFromUtf32(code));
                }
            }

            return stringBuilder.ToString();
        }
    }
}
