using System;
using System.Net.NetworkInformation;
using System.Reflection;
using Microsoft.Win32;
using RenmeRa.Properties;

namespace RenmeRa.CoreUtil
{
    internal static class Utils
    {
        /// <summary>
        /// Reads a property of a COM (IDispatch) or managed object by name.
        /// </summary>
        public static object LateBoundPropertyGetHelper(object target, string propertyName)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            return target.GetType().InvokeMember(propertyName, BindingFlags.GetProperty, null, target, null);
        }

        /// <summary>
        /// The user's documents folder, under which the add-in keeps its own folder; the profile
        /// folder when the system names no documents folder.
        /// </summary>
        public static string GetAddinDocumentsDirectory()
        {
            string directory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            if (string.IsNullOrEmpty(directory))
            {
                directory = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            }
            return directory;
        }

        /// <summary>
        /// The executable of the browser that opens http links: the user's choice if any, else
        /// the machine's http handler. Throws when none is registered.
        /// </summary>
        public static string GetSystemDefaultBrowser()
        {
            string command = null;
            using (var userChoice = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"))
            {
                var progId = userChoice == null ? null : userChoice.GetValue("ProgId") as string;
                if (!string.IsNullOrEmpty(progId))
                {
                    command = ReadOpenCommand(progId);
                }
            }
            if (string.IsNullOrEmpty(command))
            {
                command = ReadOpenCommand("http");
            }
            if (string.IsNullOrEmpty(command))
            {
                throw new InvalidOperationException(Resources.NO_DEFAULT_BROWSER);
            }

            // The command is the executable, quoted or not, followed by its arguments.
            command = command.Trim();
            if (command.StartsWith("\""))
            {
                int end = command.IndexOf('"', 1);
                return end > 1 ? command.Substring(1, end - 1) : command.Trim('"');
            }
            int exe = command.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
            return exe > 0 ? command.Substring(0, exe + 4) : command.Split(' ')[0];
        }

        private static string ReadOpenCommand(string progId)
        {
            using (var key = Registry.ClassesRoot.OpenSubKey(progId + @"\shell\open\command"))
            {
                return key == null ? null : key.GetValue(null) as string;
            }
        }
    }

    internal static class NetworkUtils
    {
        public static bool IsNetworkAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
