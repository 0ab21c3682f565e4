/*
 * Builds a query-string style text from a NameValueCollection, writing each entry as key=value.
 * Pairs are joined with & when url encoding is on and with line breaks when it is off.
 * ToHttpRequestString walks the entries in order and hands each one to the five-argument
 * EncodeAndAddItem, which splits multivalued entries, and the four-argument overload appends each
 * single pair to the shared StringBuilder. Each level catches and logs its own exceptions, so a
 * failure inside one entry is logged and the loop moves on to the next.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text;

namespace RenmeRa.Extensions
{
    /// <summary>
    /// Extension methods for the <c>NameValueCollection</c> class
    /// </summary>
    public static class NameValueCollectionExtensions
    {
        /// <summary>
        /// Transforms the collection to a string suitable for being passed as an http request parameter
        /// </summary>
        /// <param name="collection">The collection</param>
        /// <param name="multivaluedParameters">An array of item names representing all multivalued parameters</param>
        /// <param name="urlEncoded">If <c>true</c>, url encode each parameter name and value</param>
        /// <returns>A string representing the request</returns>
        public static string ToHttpRequestString(this NameValueCollection collection, string[] multivaluedParameters, bool urlEncoded = true)
        {
            // Any exception that escapes the loop is logged and turns the whole result into null
            // rather than a partial string; one example is Array.IndexOf rejecting a null
            // multivaluedParameters.
            try
            {
                var requestBuilder = new StringBuilder();
                for (var i = 0; i < collection.Count; i++)
                {
                    var isMultivalued = (Array.IndexOf(multivaluedParameters, collection.GetKey(i)) >= 0);
                    // collection[i] gives every value stored under that key joined by commas,
                    // which is why the multivalued path splits on commas.
                    EncodeAndAddItem(ref requestBuilder, collection.GetKey(i), collection[i], isMultivalued, urlEncoded);
                }

                return requestBuilder.ToString();
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
                return null;
            }
        }

        /// <summary>
        /// For a multivalued name, 'a,,b' becomes key=a and key=b because empty pieces are dropped.
        /// A value with no non-empty piece, such as '' or ',', still yields one key= pair so the
        /// name is kept. A null value makes Split throw, which is logged here and adds nothing.
        /// </summary>
        private static void EncodeAndAddItem(
            ref StringBuilder baseRequest,
            String key, String dataItem,
            Boolean multivalued,
            Boolean urlEncoded)
        {
            try
            {
                if (multivalued)
                {
                    var multiValues = dataItem.Split(
                        new Char[] { ',' },
                        StringSplitOptions.RemoveEmptyEntries);

                    if (multiValues.Length > 0)
                    {
                        foreach (var multivalueItem in multiValues)
                        {
                            EncodeAndAddItem(
                            ref baseRequest,
                            key, multivalueItem,
                            urlEncoded);
                        }
                    }
                    else
                    {
                        EncodeAndAddItem(
                            ref baseRequest,
                            key, "",
                            urlEncoded);
                    }
                }
                else
                {
                    EncodeAndAddItem(
                        ref baseRequest,
                        key, dataItem,
                        urlEncoded);
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }

        /// <summary>
        /// The separator is written only when the builder already holds text, so the first pair
        /// gets none; every pair writes at least '=', so all later pairs get one. The key is
        /// appended unchanged in both modes, and only the value is escaped.
        /// </summary>
        private static void EncodeAndAddItem(
            ref StringBuilder baseRequest,
            String key, String dataItem,
            Boolean urlEncoded)
        {
            try
            {
                if (baseRequest == null)
                {
                    baseRequest = new StringBuilder();
                }

                if (baseRequest.Length > 0)
                {
                    if (urlEncoded)
                    {
                        baseRequest.Append("&");
                    }
                    else
                    {
                        baseRequest.AppendLine();
                    }
                }

                baseRequest.Append(key);
                baseRequest.Append("=");
                if (urlEncoded)
                {
                    var encodedDataItem = "";
                    if (!String.IsNullOrEmpty(dataItem))
                    {
                        // Long values are escaped in slices so that no single Uri.EscapeDataString
                        // call receives more than 32765 characters. For a 70000-character value
                        // the slices start at 0, 32765 and 65530, and the last slice takes the
                        // remaining 4470 characters through Substring(i).
                        if (dataItem.Length > 32765)
                        {
                            var breakedString = new StringBuilder();
                            // Max fragment length must be 32765
                            for (int i = 0; i < dataItem.Length; i += 32765)
                            {
                                var fragmentIndex = i + 32765;
                                if (fragmentIndex >= dataItem.Length)
                                {
                                    breakedString.Append(Uri.EscapeDataString(dataItem.Substring(i)));
                                }
                                else
                                {
                                    breakedString.Append(Uri.EscapeDataString(dataItem.Substring(i, 32765)));
                                }
                            }

                            encodedDataItem = breakedString.ToString();
                        }
                        else
                        {
                            encodedDataItem = Uri.EscapeDataString(dataItem);
                        }
                    }

                    baseRequest.Append(encodedDataItem);
                }
                else
                {
                    baseRequest.Append(dataItem);
                }
            }
            catch (Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
        }
    }
}
