/*
 * Classifies strings as UNC paths, local paths or URLs by parsing them with System.Uri, and
 * normalises, joins and resolves them. Resolve is the hub: it leaves UNC and rooted paths alone,
 * rewrites a localhost host to the machine name, and makes relative paths absolute against a given
 * base or the current directory. Format then turns that result into an absolute URI string.
 * CombineUrl uses IsUncPath to choose between '/' and the platform separator. No state is shared,
 * and UrlExists is the only member that makes a network request.
 */
#region

using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;

#endregion

namespace RenmeRa.CoreUtil
{
    /// <summary>
    ///     .NET Util class for paths and URLs.
    /// </summary>
    [ComVisible (false)]
    internal class PathUtil
    {
        public static string AddTrailingSlash (string path)
        {
            // Null, empty or already terminated paths come back unchanged, so repeated calls never
            // double the separator.
            if (string.IsNullOrEmpty (path) || path.EndsWith (Convert.ToString (Path.DirectorySeparatorChar)) ||
                path.EndsWith (Convert.ToString (Path.AltDirectorySeparatorChar)))
            {
                return path;
            }
            // The added separator follows the style already in the path: "C:/temp" gets '/', while
            // "C:\temp" gets the primary separator.
            if (path.IndexOf (Path.AltDirectorySeparatorChar) >= 0)
            {
                return path + Path.AltDirectorySeparatorChar;
            }
            else
            {
                return path + Path.DirectorySeparatorChar;
            }
        }

        public static string CombineUrl (string baseUrl, string relativeUrl)
        {
            // An empty side yields the other side as is, with no separator added; when both are
            // empty relativeUrl is returned.
            if (string.IsNullOrEmpty (baseUrl))
            {
                return relativeUrl;
            }
            if (string.IsNullOrEmpty (relativeUrl))
            {
                return baseUrl;
            }

            // Only a UNC base such as "\\srv\share" keeps file-system separators; a drive path is
            // not UNC, so "C:\dir" and "a" give "C:/dir/a".
            if (!IsUncPath (baseUrl))
            {
                // A URL takes '/' whatever the platform's separators (under Mono the
                // alternate separator is '\', which turned URLs into backslashed paths).
                baseUrl = baseUrl.Replace ('\\', '/');
                relativeUrl = relativeUrl.Replace ('\\', '/');

                if (!baseUrl.EndsWith ("/"))
                {
                    baseUrl += '/';
                }
            }
            else
            {
                // For UNC bases the alternate separator is folded into the primary one, so on
                // Windows "\\srv\share" and "a/b" give "\\srv\share\a\b".
                baseUrl = baseUrl.Replace (Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
                relativeUrl = relativeUrl.Replace (Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);

                if (!baseUrl.EndsWith (Convert.ToString (Path.DirectorySeparatorChar)))
                {
                    baseUrl += Path.DirectorySeparatorChar;
                }
            }

            // The parts are joined as plain text, and a leading separator in relativeUrl is kept.
            return baseUrl + relativeUrl;
        }

        public static string Format (string path)
        {
            // A null base makes relative paths resolve against the current working directory.
            return Format (path, null);
        }

        public static string Format (string path, string fullPath)
        {
            if (string.IsNullOrEmpty (path))
            {
                return path;
            }

            return new Uri (Resolve (path, fullPath)).AbsoluteUri;
        }

        public static string FormatPathForWeb (string filePath)
        {
            // Only primary separators are swapped, so on Windows "a\b" becomes "a/b".
            return filePath.Replace (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        public static string GetLocalPath (string path)
        {
            // A null or malformed path makes the Uri constructor throw, and the catch turns that
            // into an empty string.
            try
            {
                var u = new Uri (path, UriKind.RelativeOrAbsolute);

                if (!u.IsAbsoluteUri || !u.IsFile)
                {
                    return path;
                }
                else
                {
                    return u.LocalPath;
                }
            }
            catch
            {
                // Ignore exceptions if path is not valid Uri (URLs and UNCs are valid)
                return string.Empty;
            }
        }

        public static string[] GetPathSegments (string path)
        {
            // Separators are unified and trailing ones trimmed so "a/b/" splits into ["a","b"]; a
            // leading separator still gives an empty first segment, as "/a" gives ["", "a"].
            path = path.Replace (Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            path = path.TrimEnd (Path.DirectorySeparatorChar);
            return path.Split (Path.DirectorySeparatorChar);
        }

        public static bool HasUrlFragment (string path)
        {
            Uri uri;

            // Only absolute URIs count, so a relative "page.html#top" returns false.
            return Uri.TryCreate (path, UriKind.Absolute, out uri) && uri != null && !string.IsNullOrEmpty (uri.Fragment);
        }

        public static bool IsEqualPath (string path1, string path2)
        {
            if (path1 == null)
            {
                throw new ArgumentNullException ("path1");
            }
            if (path2 == null)
            {
                throw new ArgumentNullException ("path2");
            }

            // Check that paths are not ending with any trailing slashes before comparing.

            path1 = path1.TrimEnd (Path.DirectorySeparatorChar);
            path1 = path1.TrimEnd (Path.AltDirectorySeparatorChar);
            path2 = path2.TrimEnd (Path.DirectorySeparatorChar);
            path2 = path2.TrimEnd (Path.AltDirectorySeparatorChar);

            // The whole absolute URI is compared, case-insensitively and safely unescaped, so
            // "C:\Dir" and "c:/dir/" compare equal.
            return Uri.Compare (new Uri (path1, UriKind.RelativeOrAbsolute), new Uri (path2, UriKind.RelativeOrAbsolute),
                                UriComponents.AbsoluteUri, UriFormat.SafeUnescaped,
                                StringComparison.CurrentCultureIgnoreCase) == 0;
        }

        public static bool IsFtpUrl (string path)
        {
            Uri uri;

            // Uri parsing normalises the scheme, and sftp is a different scheme handled by
            // IsSFtpUrl.
            return Uri.TryCreate (path, UriKind.Absolute, out uri) && uri != null &&
                   string.Equals (uri.Scheme, Uri.UriSchemeFtp, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsSFtpUrl (string path)
        {
            Uri uri;

            return Uri.TryCreate (path, UriKind.Absolute, out uri) && uri != null &&
                   string.Equals (uri.Scheme, "sftp", StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsPath (string path)
        {
            if (string.IsNullOrEmpty (path))
            {
                return false;
            }

            // A separator anywhere counts, so "a/b" and URLs return true while "file.txt" returns
            // false.
            return path.IndexOfAny (new[] {Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar}) >= 0;
        }

        public static bool IsUncPath (string path)
        {
            Uri uri;

            return Uri.TryCreate (path, UriKind.Absolute, out uri) && uri != null && uri.IsUnc;
        }

        public static bool IsUrl (string path)
        {
            Uri uri;

            // UNC URIs also carry a host, so they are excluded first; a drive path parses as a
            // file URI with an empty host and so returns false.
            if (!Uri.TryCreate (path, UriKind.Absolute, out uri) || uri == null || uri.IsUnc)
            {
                return false;
            }

            return !string.IsNullOrEmpty (uri.Host);
        }

        public static bool IsValidFileName (string path)
        {
            // Only the listed reserved characters are checked; an empty string passes and null
            // throws.
            return path.IndexOfAny (new[] {'\\', '/', ':', '*', '?', '"', '<', '>', '|'}) < 0;
        }

        public static bool IsWebUrl (string path)
        {
            Uri uri;

            return Uri.TryCreate (path, UriKind.Absolute, out uri) && uri != null &&
                   (string.Equals (uri.Scheme, Uri.UriSchemeHttp, StringComparison.InvariantCultureIgnoreCase) ||
                    string.Equals (uri.Scheme, Uri.UriSchemeHttps, StringComparison.InvariantCultureIgnoreCase));
        }

        public static string Resolve (string path)
        {
            return Resolve (path, null);
        }

        public static string Resolve (string path, string fullPath)
        {
            // UNC paths are returned before any Path function could alter them.
            if (string.IsNullOrEmpty (path) || IsUncPath (path))
            {
                return path;
            }

            if (IsUrl (path))
            {
                if (string.Equals (new Uri (path).Host, "localhost", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Convert localhost to machine name
                    int index = path.ToLowerInvariant ().IndexOf ("localhost", StringComparison.Ordinal);

                    if (index >= 0)
                    {
                        return path.Substring (0, index) + Environment.MachineName.ToLowerInvariant() +
                               path.Substring (index + "localhost".Length);
                    }
                }

                return path;
            }

            // Rooted paths are returned without normalisation, so ".." segments in them remain.
            if (Path.IsPathRooted (path))
            {
                return path;
            }

            if (string.IsNullOrEmpty (fullPath))
            {
                // "a\..\b" resolves to the current directory plus "b".
                return Path.GetFullPath (path);
            }

            // A relative fullPath is itself resolved against the current directory.
            return Path.GetFullPath (Path.Combine (fullPath, path));
        }

        public static bool UrlExists (string url)
        {
            WebResponse response = null;

            try
            {
                WebRequest request = WebRequest.Create (url);

                // HEAD fetches headers only; an invalid URL or an error status makes Create or
                // GetResponse throw, which returns false.
                request.Method = "HEAD";
                response = request.GetResponse ();

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // response stays null when GetResponse threw; otherwise it is closed on both
                // outcomes.
                if (response != null)
                {
                    response.Close ();
                }
            }
        }
    }
}
