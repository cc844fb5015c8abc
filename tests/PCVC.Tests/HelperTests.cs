/*
 * Checks the amount-to-words converters in English, Hindi and the universal form, and round trips
 * through the AES helpers for byte arrays and streams. Each test builds its own converter or salt
 * and compares the result after Words folds whitespace, so the number of spaces between words does
 * not matter. The zero cases compare the raw result instead.
 */
using System.Text.RegularExpressions;
using PCVCClientApp;
using Xunit;

namespace PCVC.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Collapses each run of whitespace to one space, so the asserts compare only the words and
        /// their order.
        /// </summary>
        static string Words(string s) => Regex.Replace(s, "\\s+", " ");

        [Fact]
        public void EnglishWords()
        {
            var c = new AmtToWordconvert();
            Assert.Equal("Rupees one lakh twenty five thousand fifty and seventy five paise", Words(c.GetAmountInWords(125050.75)));
            Assert.Equal("Rupees two crore three hundred nineteen", Words(c.GetAmountInWords(20000319)));
            Assert.Equal("Rupees ten and twenty nine paise", Words(c.GetAmountInWords(10.29)));
            // Zero gives only the prefix and its trailing space. It is compared without Words, so
            // that space is checked as well.
            Assert.Equal("Rupees ", c.GetAmountInWords(0));
        }

        [Fact]
        public void HindiWords()
        {
            var c = new AmtToWordconvertHindi();
            Assert.Equal("2 लाख 50 हज़ार 75", Words(c.GetAmountInWords(250075, 2)));
            Assert.Equal("1 करोड़ 5 सौ 12 रुपए 5 पैसे", Words(c.GetAmountInWords(10000512.05, 2)));
            Assert.Equal("", c.GetAmountInWords(0, 2));
        }

        [Fact]
        public void UniversalWordsRoundToPaise()
        {
            var c = new AmtToWordUniversalconvert();
            // 12.57 keeps its 57 paise, while 3499.001 below loses its thousandth and shows no
            // paise part at all, which is the rounding to whole paise.
            Assert.Equal("12 and 57 paise", Words(c.GetAmountInWords(12.57, 1)));
            Assert.Equal("3 हज़ार 4 सौ 99", Words(c.GetAmountInWords(3499.001, 2)));
            Assert.Equal("", c.GetAmountInWords(0, 1));
        }

        [Fact]
        public void CryptographyRoundTrips()
        {
            var salt = Cryptography.CreateSalt(16);
            var cipher = Cryptography.EncryptAES("agent1|pass1", "secret", salt);
            Assert.NotEqual("agent1|pass1", System.Text.Encoding.UTF8.GetString(cipher));
            Assert.Equal("agent1|pass1", Cryptography.DecryptAES(cipher, "secret", salt));
            var stream = Cryptography.EncryptStreamAES(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes("photo bytes")), "secret", salt);
            var back = Cryptography.DecryptStreamAES(stream, "secret", salt);
            Assert.Equal("photo bytes", System.Text.Encoding.UTF8.GetString(back.ToArray()));
            var fixedSalt = new byte[16];
            // A stream encrypted with one password and decrypted with another gives null rather
            // than an exception.
            Assert.Null(Cryptography.DecryptStreamAES(Cryptography.EncryptStreamAES(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes("photo bytes")), "secret", fixedSalt), "wrong", fixedSalt));
        }
    }
}
