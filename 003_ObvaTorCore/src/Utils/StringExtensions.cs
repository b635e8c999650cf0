/*
 * Adds a string extension that compares ordinally and ignores case; two nulls count as equal,
 * while null and any string do not.
 */
using System;

namespace ObvaTor.Core.Utils
{
    public static class StringExtensions
    {
        /// <summary>
        /// Case-insensitive equality.
        /// </summary>
        public static bool IsCIEqual(this string str, string other)
        {
            return string.Equals(str, other, StringComparison.OrdinalIgnoreCase);
        }
    }
}
