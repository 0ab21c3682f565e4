using System;
using System.Collections.Generic;
using System.Linq;
using Thought.vCards;

namespace RenmeRa.Extensions
{
    public static class VCardExtendedTypeExtensions
    {
        /// <summary>
        /// The extended types named "X-" + radix (without case): "URL" selects the X-URL types,
        /// "ID" the X-ID types. A radix ending with ':' ("URL:") further keeps only the types whose
        /// value has the "type:identifier" form that TypedUrl reads, not a bare URL.
        /// </summary>
        public static List<vCardExtendedType> FilterWithTypeRadix(this IEnumerable<vCardExtendedType> types, string radix)
        {
            if (types == null || string.IsNullOrEmpty(radix))
            {
                return new List<vCardExtendedType>();
            }
            bool typed = radix.EndsWith(":");
            string name = "X-" + radix.TrimEnd(':');
            return types.Where(t => t != null
                                    && string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase)
                                    && (!typed || IsTypedValue(t.Value)))
                        .ToList();
        }

        /// <summary>
        /// "twitter:https://twitter.com/jdoe" is typed; a bare "https://example.com" is not.
        /// </summary>
        private static bool IsTypedValue(string value)
        {
            int colon = value == null ? -1 : value.IndexOf(':');
            return colon > 0 && string.CompareOrdinal(value, colon + 1, "//", 0, 2) != 0;
        }
    }
}
