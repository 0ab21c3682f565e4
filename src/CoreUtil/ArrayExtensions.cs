using System;
using System.Collections.Generic;
using System.Linq;

namespace RenmeRa.CoreUtil
{
    /// <summary>
    /// Helpers for lists of strings such as a contact's three e-mail slots.
    /// </summary>
    internal static class ArrayExtensions
    {
        /// <summary>
        /// True when one of the values equals <paramref name="value"/> without regard to case; null
        /// and "" count as equal.
        /// </summary>
        public static bool ContainsCaseInsensitive(this IEnumerable<string> values, string value)
        {
            return values != null
                   && values.Any(v => string.Equals(v ?? string.Empty, value ?? string.Empty, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The index of the first null or empty element from <paramref name="startIndex"/> on, or -1.
        /// </summary>
        public static int FirstNullOrEmptyIndex(this string[] values, int startIndex = 0)
        {
            if (values == null)
            {
                return -1;
            }
            for (int i = Math.Max(startIndex, 0); i < values.Length; i++)
            {
                if (string.IsNullOrEmpty(values[i]))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
