using System;
using System.Collections;


namespace PCVCClientApp
{
    public class AmtToWordconvertHindi
    {
        public Hashtable oneTo19 = new Hashtable();
        Hashtable twentyTo90 = new Hashtable();
        public string GetAmountInWords(double amountToConvert, int lang)
        {
            int firstPart = 0;
            double secondPart = 0;
            string returnString = "";
            try
            {
                amountToConvert = Math.Round(amountToConvert, 2);
                PopulateHashTables();
                if (amountToConvert != Math.Floor(amountToConvert))
                {
                    firstPart = Convert.ToInt32(Math.Floor(amountToConvert));
                    int n = amountToConvert.ToString().Trim().IndexOf(".");
                    secondPart = amountToConvert - firstPart;
                    returnString = ConvertAmountInWords(firstPart, lang);
                    if (secondPart > 0)
                    {
                        if (lang == 2)
                        returnString = returnString + " रुपए " + ConvertAmountInWords(Convert.ToInt32(secondPart * 100), lang) + " पैसे ";
                    }
                }
                else
                {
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
        private void PopulateHashTables()
        {
            try
            {
                oneTo19 = new Hashtable();
                oneTo19.Add(1, " 1 ");
                oneTo19.Add(2, " 2 ");
                oneTo19.Add(3, " 3 ");
                oneTo19.Add(4, " 4 ");
                oneTo19.Add(5, " 5 ");
                oneTo19.Add(6, " 6 ");
                oneTo19.Add(7, " 7 ");
                oneTo19.Add(8, " 8 ");
                oneTo19.Add(9, " 9 ");
                oneTo19.Add(10, " 10 ");
                oneTo19.Add(11, " 11 ");
                oneTo19.Add(12, " 12 ");
                oneTo19.Add(13, " 13 ");
                oneTo19.Add(14, " 14 ");
                oneTo19.Add(15, " 15 ");
                oneTo19.Add(16, " 16 ");
                oneTo19.Add(17, " 17 ");
                oneTo19.Add(18, " 18 ");
                oneTo19.Add(19, " 19 ");
                oneTo19.Add(20, " 20 ");
                oneTo19.Add(21, " 21 ");
                oneTo19.Add(22, " 22 ");
                oneTo19.Add(23, " 23 ");
                oneTo19.Add(24, " 24 ");
                oneTo19.Add(25, " 25 ");
                oneTo19.Add(26, " 26 ");
                oneTo19.Add(27, " 27 ");
                oneTo19.Add(28, " 28 ");
                oneTo19.Add(29, " 29 ");
                oneTo19.Add(30, " 30 ");
                oneTo19.Add(31, " 31 ");
                oneTo19.Add(32, " 32 ");
                oneTo19.Add(33, " 33 ");
                oneTo19.Add(34, " 34 ");
                oneTo19.Add(35, " 35 ");
                oneTo19.Add(36, " 36 ");
                oneTo19.Add(37, " 37 ");
                oneTo19.Add(38, " 38 ");
                oneTo19.Add(39, " 39 ");
                oneTo19.Add(40, " 40 ");
                oneTo19.Add(41, " 41 ");
                oneTo19.Add(42, " 42 ");
                oneTo19.Add(43, " 43 ");
                oneTo19.Add(44, " 44 ");
                oneTo19.Add(45, " 45 ");
                oneTo19.Add(46, " 46 ");
                oneTo19.Add(47, " 47 ");
                oneTo19.Add(48, " 48 ");
                oneTo19.Add(49, " 49 ");
                oneTo19.Add(50, " 50 ");
                oneTo19.Add(51, " 51 ");
                oneTo19.Add(52, " 52 ");
                oneTo19.Add(53, " 53 ");
                oneTo19.Add(54, " 54 ");
                oneTo19.Add(55, " 55 ");
                oneTo19.Add(56, " 56 ");
                oneTo19.Add(57, " 57 ");
                oneTo19.Add(58, " 58 ");
                oneTo19.Add(59, " 59 ");
                oneTo19.Add(60, " 60 ");
                oneTo19.Add(61, " 61 ");
                oneTo19.Add(62, " 62 ");
                oneTo19.Add(63, " 63 ");
                oneTo19.Add(64, " 64 ");
                oneTo19.Add(65, " 65 ");
                oneTo19.Add(66, " 66 ");
                oneTo19.Add(67, " 67 ");
                oneTo19.Add(68, " 68 ");
                oneTo19.Add(69, " 69 ");
                oneTo19.Add(70, " 70 ");
                oneTo19.Add(71, " 71 ");
                oneTo19.Add(72, " 72 ");
                oneTo19.Add(73, " 73 ");
                oneTo19.Add(74, " 74 ");
                oneTo19.Add(75, " 75 ");
                oneTo19.Add(76, " 76 ");
                oneTo19.Add(77, " 77 ");
                oneTo19.Add(78, " 78 ");
                oneTo19.Add(79, " 79 ");
                oneTo19.Add(80, " 80 ");
                oneTo19.Add(81, " 81 ");
                oneTo19.Add(82, " 82 ");
                oneTo19.Add(83, " 83 ");
                oneTo19.Add(84, " 84 ");
                oneTo19.Add(85, " 85 ");
                oneTo19.Add(86, " 86 ");
                oneTo19.Add(87, " 87 ");
                oneTo19.Add(88, " 88 ");
                oneTo19.Add(89, " 89 ");
                oneTo19.Add(90, " 90 ");
                oneTo19.Add(91, " 91 ");
                oneTo19.Add(92, " 92 ");
                oneTo19.Add(93, " 93 ");
                oneTo19.Add(94, " 94 ");
                oneTo19.Add(95, " 95 ");
                oneTo19.Add(96, " 96 ");
                oneTo19.Add(97, " 97 ");
                oneTo19.Add(98, " 98 ");
                oneTo19.Add(99, " 99 ");
            }
            catch (Exception)
            {
            }
        }
        private string ConvertAmountInWords(int amount, int lang)
        {
            int modules = 0;
            string returnStr = "";
            try
            {
                if (amount >= 1 && amount <= 99)
                {
                    return oneTo19[amount].ToString();
                }
                if (amount >= 100 && amount <= 999)
                {
                    Math.DivRem(amount, 100, out modules);
                    if (lang == 2)
                    return (ConvertAmountInWords(amount / 100, lang) + " सौ " + ConvertAmountInWords(modules, lang));
                }
                if (amount >= 1000 && amount <= 99999)
                {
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
            return returnStr;
        }
    }
}
