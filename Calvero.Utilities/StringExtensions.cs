using System;
using System.Collections.Generic;
using System.Linq;

namespace Calvero.Utilities
{
    /// <summary>
    /// Clean-up and ordering of text read from the cards and the host.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The letters and digits of the text, in order; padding, punctuation and control bytes of
        /// fixed-width ASCII fields are dropped.
        /// </summary>
        public static string LettersAndDigitsOnly(this string value)
        {
            return new string(value.Where(char.IsLetterOrDigit).ToArray());
        }

        /// <summary>
        /// Sorts the array in place so that runs of digits compare by their number ("COM2" before
        /// "COM10"), and returns it.
        /// </summary>
        public static string[] SortNaturally(this string[] values)
        {
            Array.Sort(values, new NaturalComparer());
            return values;
        }

        private class NaturalComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                if (x == null || y == null)
                {
                    return string.Compare(x, y, StringComparison.Ordinal);
                }

                int i = 0, j = 0;
                while (i < x.Length && j < y.Length)
                {
                    if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                    {
                        int startX = i, startY = j;
                        while (i < x.Length && char.IsDigit(x[i])) i++;
                        while (j < y.Length && char.IsDigit(y[j])) j++;

                        // Compare the numbers without leading zeros: the longer one is larger,
                        // equal lengths compare digit by digit.
                        string numberX = x.Substring(startX, i - startX).TrimStart('0');
                        string numberY = y.Substring(startY, j - startY).TrimStart('0');
                        int result = numberX.Length.CompareTo(numberY.Length);
                        if (result == 0)
                        {
                            result = string.CompareOrdinal(numberX, numberY);
                        }
                        if (result != 0)
                        {
                            return result;
                        }
                    }
                    else
                    {
                        int result = char.ToUpperInvariant(x[i]).CompareTo(char.ToUpperInvariant(y[j]));
                        if (result != 0)
                        {
                            return result;
                        }
                        i++;
                        j++;
                    }
                }
                return (x.Length - i).CompareTo(y.Length - j);
            }
        }
    }
}
