/*
 * Turns a rupee amount held as a double into English words using the Indian grouping of hundred,
 * thousand, lakh and crore, prefixed with "Rupees". GetAmountInWords rounds to two decimals and
 * refills both word tables on every call. It then passes the whole-rupee part, and any paise
 * scaled to a whole number, to the recursive ConvertAmountInWords. That method picks the largest
 * unit that fits, words the quotient and recurses on the remainder, so the tables must be filled
 * before it runs. Each table word carries its own spaces and only the outer ends are trimmed, so
 * runs of two spaces stay inside the result.
 */
using System;
using System.Collections;


namespace PCVCClientApp
{
    public class AmtToWordconvert
    {
        /// <summary>
        /// Maps 1 to 19 to their words padded with spaces; PopulateHashTables replaces it on each
        /// GetAmountInWords call.
        /// </summary>
        public Hashtable oneTo19 = new Hashtable();
        /// <summary>
        /// Maps a tens digit from 2 to 9 to its tens word; the ones digit is then worded from
        /// oneTo19.
        /// </summary>
        Hashtable twentyTo90 = new Hashtable();
        public string GetAmountInWords(double amountToConvert)
        {
            int firstPart = 0;
            double secondPart = 0;
            string returnString = "";
            try
            {
                // Rounding first keeps the paise to two digits; without it 10.999 would come out
                // as ten and one hundred paise.
                amountToConvert = Math.Round(amountToConvert, 2);
                PopulateHashTables();
                if (amountToConvert != Math.Floor(amountToConvert))
                {
                    firstPart = Convert.ToInt32(Math.Floor(amountToConvert));
                    int n = amountToConvert.ToString().Trim().IndexOf(".");
                    // The fraction carries binary error, so 125.57 leaves about 0.5699999.
                    // Convert.ToInt32 below rounds 56.99999 to 57 rather than cutting it to 56.
                    secondPart = amountToConvert - firstPart;
                    returnString = ConvertAmountInWords(firstPart);
                    if (secondPart > 0)
                    {
                        returnString = returnString + " and " + ConvertAmountInWords(Convert.ToInt32(secondPart * 100)) + "paise";
                    }
                }
                else
                {
                    // Whole amounts take this path. Zero and negative whole amounts give no words,
                    // so the result is "Rupees " alone. Amounts beyond the Int32 range make
                    // Convert.ToInt32 throw OverflowException, which the catch rethrows.
                    firstPart = Convert.ToInt32(amountToConvert);
                    returnString = ConvertAmountInWords(firstPart);
                }
                return ("Rupees " + returnString.Trim());

            }
            catch (Exception)
            {
                throw;
            }
        }
        private void PopulateHashTables()
        {
            try
            {
                oneTo19 = new Hashtable();
                oneTo19.Add(1, " one ");
                oneTo19.Add(2, " two ");
                oneTo19.Add(3, " three ");
                oneTo19.Add(4, " four ");
                oneTo19.Add(5, " five ");
                oneTo19.Add(6, " six ");
                oneTo19.Add(7, " seven ");
                oneTo19.Add(8, " eight ");
                oneTo19.Add(9, " nine ");
                oneTo19.Add(10, " ten ");
                oneTo19.Add(11, " eleven ");
                oneTo19.Add(12, " twelve ");
                oneTo19.Add(13, " thirteen ");
                oneTo19.Add(14, " fourteen ");
                oneTo19.Add(15, " fifteen ");
                oneTo19.Add(16, " sixteen ");
                oneTo19.Add(17, " seventeen ");
                oneTo19.Add(18, " eighteen ");
                oneTo19.Add(19, " nineteen ");

                twentyTo90 = new Hashtable();
                twentyTo90.Add(2, " twenty ");
                twentyTo90.Add(3, " thirty ");
                twentyTo90.Add(4, " forty ");
                twentyTo90.Add(5, " fifty ");
                twentyTo90.Add(6, " sixty ");
                twentyTo90.Add(7, " seventy ");
                twentyTo90.Add(8, " eighty ");
                twentyTo90.Add(9, " ninety ");
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Each range splits amount by its unit, words the quotient, then appends the remainder's
        /// words; a remainder of 0 adds nothing. Example 45678: the thousand branch words 45 as "
        /// forty " + " five ", then 678 as " six " + " hundred " + " seventy " + " eight ".
        /// </summary>
        private string ConvertAmountInWords(int amount)
        {
            int modules = 0;
            string returnStr = "";
            try
            {
                if (amount >= 1 && amount <= 19)
                {
                    return oneTo19[amount].ToString();
                }
                if (amount >= 20 && amount <= 99)
                {
                    // Only the remainder from Math.DivRem is used; the quotient is recomputed as
                    // amount / 10.
                    Math.DivRem(amount, 10, out modules);
                    return (twentyTo90[amount / 10].ToString() + ConvertAmountInWords(modules));
                }
                if (amount >= 100 && amount <= 999)
                {
                    Math.DivRem(amount, 100, out modules);
                    return (ConvertAmountInWords(amount / 100) + " hundred " + ConvertAmountInWords(modules));
                }
                // Thousands stop at 99999, so the quotient is at most 99; 100000 and up go to
                // lakh.
                if (amount >= 1000 && amount <= 99999)
                {
                    Math.DivRem(amount, 1000, out modules);
                    return (ConvertAmountInWords(amount / 1000) + " thousand " + ConvertAmountInWords(modules));
                }
                if (amount >= 100000 && amount <= 9999999)
                {
                    Math.DivRem(amount, 100000, out modules);
                    return (ConvertAmountInWords(amount / 100000) + " lakh" + ConvertAmountInWords(modules));
                }
                // This range has no upper bound; at int.MaxValue the quotient is 214, which the
                // hundreds branch words.
                if (amount >= 10000000)
                {
                    Math.DivRem(amount, 10000000, out modules);
                    return (ConvertAmountInWords(amount / 10000000) + " crore" + ConvertAmountInWords(modules));
                }
            }
            catch (Exception)
            {
            }
            // Reached for amounts below 1, and also when a lookup throws, because the catch
            // swallows the exception.
            return returnStr;
        }
    }
}
