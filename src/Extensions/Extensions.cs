/*
 * Converts between StringCollection and List<string>, and protects strings with Windows DPAPI for
 * the current user, moving plaintext through SecureString. The collection helpers return empty
 * results for null input. They log any exception through the add-in and return whatever was copied
 * before the failure. EncryptString and DecryptString work as a pair: text encrypted with a
 * passphrase decrypts only with that same passphrase, and without one both methods use the fixed
 * Entropy bytes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using RenmeRa;

namespace RenmeRa.Extensions
{
    public static class StringCollectionExtensions
    {
        /// <summary>
        /// The entries are copied into a new collection, so later changes to either collection do
        /// not affect the other.
        /// </summary>
        public static StringCollection Clone(this StringCollection model)
        {
            StringCollection sc = new StringCollection();
            try
            {
                if(model != null)
                {
                    foreach(string s in model)
                    {
                        sc.Add(s);
                    }
                }
            }
            catch(Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
            return sc;
        }

        public static List<string> ToList(this StringCollection model)
        {
            List<string> lst = new List<string>();
            try
            {
                if(model != null)
                {
                    // The "from string s" cast is needed because StringCollection enumerates as
                    // untyped objects.
                    lst.AddRange(from string s in model select s);
                }
            }
            catch(Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
            return lst;
        }

        public static StringCollection ToStringCollection(this List<string> model)
        {
            StringCollection sc = new StringCollection();
            try
            {
                if(model != null)
                {
                    foreach(string s in model)
                    {
                        sc.Add(s);
                    }
                }
            }
            catch(Exception ex)
            {
                AddinModule.CurrentInstance.LogActivityException(ex);
            }
            return sc;
        }
    }

    public static class EncryptedStrings
    {
        readonly static byte[] Entropy = Encoding.Unicode.GetBytes("ENTROPY_PLACEHOLDER");

        public static string EncryptString(this SecureString input, string passphrase = null)
        {
            if(input == null)
            {
                return null;
            }

            // Unicode here means UTF-16, so the passphrase "ab" becomes four entropy bytes.
            var entropy = passphrase == null ? Entropy : Encoding.Unicode.GetBytes(passphrase);
            // DataProtectionScope.CurrentUser ties the result to this Windows user, and another
            // account cannot unprotect it.
            byte[] encryptedData = ProtectedData.Protect(Encoding.Unicode.GetBytes(input.ToInsecureString()),
                entropy, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(encryptedData);
        }

        public static SecureString DecryptString(this string encryptedData, string passphrase = null)
        {
            if(encryptedData == null)
            {
                return null;
            }

            try
            {
                var entropy = passphrase == null ? Entropy : Encoding.Unicode.GetBytes(passphrase);
                byte[] decryptedData = ProtectedData.Unprotect(Convert.FromBase64String(encryptedData),
                    entropy, DataProtectionScope.CurrentUser);
                return Encoding.Unicode.GetString(decryptedData).ToSecureString();
            }
            catch
            {
                // Bad Base64, a different passphrase and another user's data all end here. The
                // caller gets an empty SecureString rather than null or an exception.
                return new SecureString();
            }
        }

        public static SecureString ToSecureString(this IEnumerable<char> input)
        {
            if(input == null)
            {
                return null;
            }

            var secure = new SecureString();
            foreach(char c in input)
            {
                secure.AppendChar(c);
            }
            // The string is made read-only so callers cannot append to or change the secret
            // afterward.
            secure.MakeReadOnly();
            return secure;
        }

        public static string ToInsecureString(this SecureString input)
        {
            if (input == null)
            {
                return null;
            }

            string returnValue;
            // The secret is copied into an unmanaged BSTR, and ZeroFreeBSTR in the finally block
            // wipes and frees that buffer even if reading fails. The returned string itself stays
            // in managed memory.
            IntPtr ptr = Marshal.SecureStringToBSTR(input);
            try
            {
                returnValue = Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(ptr);
            }
            return returnValue;
        }
    }
}
