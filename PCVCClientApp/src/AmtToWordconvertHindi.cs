/*
 * Turns a rupee amount held as a double into Hindi text in the Indian grouping. It uses the single
 * table oneTo99 for 1 to 99 and Devanagari literals for the hundred, thousand, lakh and crore
 * units. GetAmountInWords rounds to two decimals and refills the table on every call. It then
 * sends the whole-rupee part, and any paise scaled to a whole number, through the recursive
 * ConvertAmountInWords. The table maps each number to its own digits padded with spaces, so the
 * output mixes digits with unit words: 250075 gives "2  लाख 50  हज़ार  75". Only lang 2 produces
 * unit words or paise; for any other lang, amounts from 100 up come back empty.
 */
using System;
using System.Collections;


namespace PCVCClientApp
{
    public class AmtToWordconvertHindi
    {
        /// <summary>
        /// Maps 1 to 99 to their digit strings. It is public and is replaced by PopulateHashTables
        /// on each GetAmountInWords call.
        /// </summary>
        public Hashtable oneTo99 = new Hashtable();
        Hashtable twentyTo90 = new Hashtable();
        public string GetAmountInWords(double amountToConvert, int lang)
        {
            int firstPart = 0;
            double secondPart = 0;
            string returnString = "";
            try
            {
                // Rounding keeps the paise to two digits; without it 10.999 would give 10 with 100
                // paise, worded as " 1  सौ ".
                amountToConvert = Math.Round(amountToConvert, 2);
                PopulateHashTables();
                if (amountToConvert != Math.Floor(amountToConvert))
                {
                    firstPart = Convert.ToInt32(Math.Floor(amountToConvert));
                    int n = amountToConvert.ToString().Trim().IndexOf(".");
                    // The fraction carries binary error: 125.57 leaves about 0.5699999, and
                    // Convert.ToInt32 rounds 56.99999 to 57 instead of cutting it to 56.
                    secondPart = amountToConvert - firstPart;
                    returnString = ConvertAmountInWords(firstPart, lang);
                    if (secondPart > 0)
                    {
                        // For lang 2 the rupee word goes between the two parts and the paise word
                        // goes at the end, so 12.50 gives "12  रुपए  50  पैसे". With any other
                        // lang the paise are dropped and only the rupee part is returned.
                        if (lang == 2)
                        returnString = returnString + " रुपए " + ConvertAmountInWords(Convert.ToInt32(secondPart * 100), lang) + " पैसे ";
                    }
                }
                else
                {
                    // Whole amounts get no currency word. Zero and negative whole amounts give an
                    // empty string. Values beyond the Int32 range make Convert.ToInt32 throw, and
                    // the catch rethrows.
                    firstPart = Convert.ToInt32(amountToConvert);
                    returnString = ConvertAmountInWords(firstPart, lang);
                }
                return (returnString.Trim());

            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Any exception while the table is being filled is swallowed, whereas the caller's catch
        /// rethrows.
        /// </summary>
        private void PopulateHashTables()
        {
            try
            {
                oneTo99 = new Hashtable();
                oneTo99.Add(1, " 1 ");
                oneTo99.Add(2, " 2 ");
                oneTo99.Add(3, " 3 ");
                oneTo99.Add(4, " 4 ");
                oneTo99.Add(5, " 5 ");
                oneTo99.Add(6, " 6 ");
                oneTo99.Add(7, " 7 ");
                oneTo99.Add(8, " 8 ");
                oneTo99.Add(9, " 9 ");
                oneTo99.Add(10, " 10 ");
                oneTo99.Add(11, " 11 ");
                oneTo99.Add(12, " 12 ");
                oneTo99.Add(13, " 13 ");
                oneTo99.Add(14, " 14 ");
                oneTo99.Add(15, " 15 ");
                oneTo99.Add(16, " 16 ");
                oneTo99.Add(17, " 17 ");
                oneTo99.Add(18, " 18 ");
                oneTo99.Add(19, " 19 ");
                oneTo99.Add(20, " 20 ");
                oneTo99.Add(21, " 21 ");
                oneTo99.Add(22, " 22 ");
                oneTo99.Add(23, " 23 ");
                oneTo99.Add(24, " 24 ");
                oneTo99.Add(25, " 25 ");
                oneTo99.Add(26, " 26 ");
                oneTo99.Add(27, " 27 ");
                oneTo99.Add(28, " 28 ");
                oneTo99.Add(29, " 29 ");
                oneTo99.Add(30, " 30 ");
                oneTo99.Add(31, " 31 ");
                oneTo99.Add(32, " 32 ");
                oneTo99.Add(33, " 33 ");
                oneTo99.Add(34, " 34 ");
                oneTo99.Add(35, " 35 ");
                oneTo99.Add(36, " 36 ");
                oneTo99.Add(37, " 37 ");
                oneTo99.Add(38, " 38 ");
                oneTo99.Add(39, " 39 ");
                oneTo99.Add(40, " 40 ");
                oneTo99.Add(41, " 41 ");
                oneTo99.Add(42, " 42 ");
                oneTo99.Add(43, " 43 ");
                oneTo99.Add(44, " 44 ");
                oneTo99.Add(45, " 45 ");
                oneTo99.Add(46, " 46 ");
                oneTo99.Add(47, " 47 ");
                oneTo99.Add(48, " 48 ");
                oneTo99.Add(49, " 49 ");
                oneTo99.Add(50, " 50 ");
                oneTo99.Add(51, " 51 ");
                oneTo99.Add(52, " 52 ");
                oneTo99.Add(53, " 53 ");
                oneTo99.Add(54, " 54 ");
                oneTo99.Add(55, " 55 ");
                oneTo99.Add(56, " 56 ");
                oneTo99.Add(57, " 57 ");
                oneTo99.Add(58, " 58 ");
                oneTo99.Add(59, " 59 ");
                oneTo99.Add(60, " 60 ");
                oneTo99.Add(61, " 61 ");
                oneTo99.Add(62, " 62 ");
                oneTo99.Add(63, " 63 ");
                oneTo99.Add(64, " 64 ");
                oneTo99.Add(65, " 65 ");
                oneTo99.Add(66, " 66 ");
                oneTo99.Add(67, " 67 ");
                oneTo99.Add(68, " 68 ");
                oneTo99.Add(69, " 69 ");
                oneTo99.Add(70, " 70 ");
                oneTo99.Add(71, " 71 ");
                oneTo99.Add(72, " 72 ");
                oneTo99.Add(73, " 73 ");
                oneTo99.Add(74, " 74 ");
                oneTo99.Add(75, " 75 ");
                oneTo99.Add(76, " 76 ");
                oneTo99.Add(77, " 77 ");
                oneTo99.Add(78, " 78 ");
                oneTo99.Add(79, " 79 ");
                oneTo99.Add(80, " 80 ");
                oneTo99.Add(81, " 81 ");
                oneTo99.Add(82, " 82 ");
                oneTo99.Add(83, " 83 ");
                oneTo99.Add(84, " 84 ");
                oneTo99.Add(85, " 85 ");
                oneTo99.Add(86, " 86 ");
                oneTo99.Add(87, " 87 ");
                oneTo99.Add(88, " 88 ");
                oneTo99.Add(89, " 89 ");
                oneTo99.Add(90, " 90 ");
                oneTo99.Add(91, " 91 ");
                oneTo99.Add(92, " 92 ");
                oneTo99.Add(93, " 93 ");
                oneTo99.Add(94, " 94 ");
                oneTo99.Add(95, " 95 ");
                oneTo99.Add(96, " 96 ");
                oneTo99.Add(97, " 97 ");
                oneTo99.Add(98, " 98 ");
                oneTo99.Add(99, " 99 ");
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Numbers from 1 to 99 come straight from the table. Larger ranges split by their unit,
        /// word the quotient recursively, add the unit word and recurse on the remainder; a
        /// remainder of 0 adds nothing. Example 1205 with lang 2: " 1 " + " हज़ार ", then 205 gives
        /// " 2 " + " सौ " + " 5 ".
        /// </summary>
        private string ConvertAmountInWords(int amount, int lang)
        {
            int modules = 0;
            string returnStr = "";
            try
            {
                if (amount >= 1 && amount <= 99)
                {
                    return oneTo99[amount].ToString();
                }
                if (amount >= 100 && amount <= 999)
                {
                    Math.DivRem(amount, 100, out modules);
                    // When lang is not 2, this branch is left without returning. No later range
                    // matches, so the method falls through to the empty result.
                    if (lang == 2)
                    return (ConvertAmountInWords(amount / 100, lang) + " सौ " + ConvertAmountInWords(modules, lang));
                }
                if (amount >= 1000 && amount <= 99999)
                {
                    // Thousands stop at 99999, so the quotient stays within the 1 to 99 table.
                    Math.DivRem(amount, 1000, out modules);
                    if (lang == 2)
                    return (ConvertAmountInWords(amount / 1000, lang) + " हज़ार " + ConvertAmountInWords(modules, lang));
                }
                if (amount >= 100000 && amount <= 9999999)
                {
                    Math.DivRem(amount, 100000, out modules);
                    if (lang == 2)
                    return (ConvertAmountInWords(amount / 100000, lang) + " लाख" + ConvertAmountInWords(modules, lang));
                }
                // This range is capped at 999999999, so its quotient is at most 99; larger amounts
                // match no range and yield an empty string.
                if (amount >= 10000000 && amount <= 999999999)
                {
                    Math.DivRem(amount, 10000000, out modules);
                    if (lang == 2)
                    return (ConvertAmountInWords(amount / 10000000, lang) + " करोड़" + ConvertAmountInWords(modules, lang));
                }
            }
            catch (Exception)
            {
            }
            // Also reached when a lookup throws, because the catch swallows the exception.
            return returnStr;
        }
    }
}
