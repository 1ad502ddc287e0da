/*
 * Checks that Emoji turns a code point above U+FFFF into its UTF-16 surrogate pair, whether it
 * stands alone or comes after a basic-plane code point.
 */
using JalbeNex.app;
using Xunit;

namespace JalbeNex.app.Tests
{
    public class EmojiTests
    {
        [Fact]
        public void ACodePointAboveTheBasicPlaneBecomesItsSurrogatePair()
        {
            Assert.Equal("\U0001F48A", new Emoji(0x1F48A).ToString());
            Assert.Equal("\u2705\U0001F48A", new Emoji(new[] { 0x2705, 0x1F48A }).ToString());
        }
    }
}
