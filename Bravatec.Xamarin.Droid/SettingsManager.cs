/*
 * File-based persistence in the app's Personal folder, plus a network status check. Save and Load
 * store plain text under a caller-chosen file name. SavePassword and LoadPassword store text
 * encrypted by SecurePassword in a file named after the normalised username, using that same
 * username as the encryption password.
 */
using Android.App;
using Java.Lang;
using System;
using System.IO;

namespace Bravatec.Xamarin.Droid
{
    public static class SettingsManager
    {
        /// <summary>
        /// Returns false instead of throwing on any write error.
        /// </summary>
        public static bool Save(string filename, string text)
        {
            try
            {
                File.WriteAllText(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), filename), text);
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string both for a missing file and for a read error, so callers can't
        /// tell these apart from an empty saved value.
        /// </summary>
        public static string Load(string filename)
        {
            try
            {
                var filePath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), filename);
                if (File.Exists(filePath))
                {
                    return File.ReadAllText(filePath);
                }
            }
            catch (System.Exception ex)
            {
                ex.ToString();
            }
            return "";
        }

        /// <summary>
        /// Load saved password
        /// </summary>
        /// <param name="Username"></param>
        /// <returns></returns>
        public static string LoadPassword(string Username)
        {
            try
            {
                // Trimmed and lower-cased, so "  Alice " and "alice" share one file. This string
                // is both the file name and the decryption password, so SavePassword must
                // normalise it the same way.
                Username = Username.Trim().ToLower();
                var filePath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), Username);
                if (File.Exists(filePath))
                {
                    return SecurePassword.Decrypt(File.ReadAllText(filePath), Username);
                }
                return "";
            }
            catch
            {
                // Any failure, such as a null username, a wrong key or malformed content, comes
                // back as an empty string.
                return "";
            }
        }

        /// <summary>
        /// Save password
        /// </summary>
        /// <param name="Username"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public static bool SavePassword(string Username, string Password)
        {
            try
            {
                Username = Username.Trim().ToLower();
                var filePath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), Username);
                // Encrypted with the normalised username as password, matching LoadPassword's
                // decryption.
                string Encrypted = SecurePassword.Encrypt(Password, Username);
                File.WriteAllText(filePath, Encrypted);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns "wifi", "cellular" or "no connection". Wi-Fi is checked first, so it wins when
        /// both are connected.
        /// </summary>
        public static string InternetConnectionStatus()
        {
            var connectivityManager = (Android.Net.ConnectivityManager)Application.Context.GetSystemService(Android.Content.Context.ConnectivityService);
            if (connectivityManager.GetNetworkInfo(Android.Net.ConnectivityType.Wifi)?.IsConnected == true) return "wifi";
            var networkInfo = connectivityManager.GetNetworkInfo(Android.Net.ConnectivityType.Mobile);
            if (networkInfo != null && networkInfo.IsConnected) return "cellular";
            return "no connection";
        }
    }
}
