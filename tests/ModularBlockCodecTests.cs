/*
 * Checks that text encoded with one exponent comes back unchanged when decoded with the inverse
 * exponent over the same toy modulus, and that text of the wrong length decodes to null.
 */
using Booster.Security;
using Xunit;

namespace Booster.Tests
{
    public class ModularBlockCodecTests
    {
        // A toy key of the test's own: 4295229443 = 65537 * 65539, and 5 * 2577059021 = 1 modulo
        // 65536 * 65538.
        private const ulong ToyModulus = 4295229443UL;

        [Fact]
        public void EncodeThenDecodeWithTheInverseExponentGivesTheTextBack()
        {
            ModularBlockCodec encoder = new ModularBlockCodec(ToyModulus, 5UL);
            ModularBlockCodec decoder = new ModularBlockCodec(ToyModulus, 2577059021UL);

            foreach (string text in new[] { "even", "odd", "密码键盘" })
            {
                string encoded = encoder.Encode(text);
                // Every two characters become one 7-character block, with an odd length rounded
                // up. "odd" has 3 characters, which makes 2 blocks and 14 characters.
                Assert.Equal(7 * ((text.Length + 1) / 2), encoded.Length);
                Assert.Equal(text, decoder.Decode(encoded));
            }
        }

        [Fact]
        public void DecodeRejectsTextWhoseLengthIsNotAMultipleOfSeven()
        {
            // "abcdefgh" has 8 characters, which is not a multiple of 7.
            Assert.Null(new ModularBlockCodec(ToyModulus, 5UL).Decode("abcdefgh"));
        }
    }
}
