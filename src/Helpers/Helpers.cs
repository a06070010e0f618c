/*
 * Holds shared constants for role names, connection settings and user-facing messages. Its helpers
 * read the stored login from Auth.txt through the platform ISaveAndLoad service, and one shows a
 * connection-failure alert. Both readers swallow every exception, so callers get an empty string
 * or a default MobUser instead of an error.
 */
using Acr.UserDialogs;
using ZensaLin.Models;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace ZensaLin.Helpers
{
    public static class Helpers
    {
        public const string AdministratorRole = "administrator";
        public const string ClientRole = "client";
        public const string TrainerRole = "trainer";
        public const string OtherRole = "other";
        public const string SalesExec = "sales executive";
        public const string Executives = "Executives";
        public static int PortNb = 8056;
        /// <summary>
        /// Timeout in milliseconds; 10000 is ten seconds.
        /// </summary>
        public static int TimeOutMs = 10000;
        public static string NoConString = "Could not connect to the server\nplease try again later";
        public static string NoConStringTitle = "Harbor Fitness";
        public static string LoginValidation = "Username or password cannot be empty";
        public static string FireBaseSenderIdAndroid = "YOUR_FIREBASE_SENDER_ID";
        public static string NotificationTitle = "Harbor Fitness";

        /// <summary>
        /// Returns the file's trimmed text, or an empty string if resolving the service, loading or
        /// trimming throws.
        /// </summary>
        public static string GetAuthString()
        {
            try
            {
                return DependencyService.Get<ISaveAndLoad>().LoadText("Auth.txt").Trim();
            }
            catch (Exception)

            {
                return "";
            }
        }

        /// <summary>
        /// Deserializes the stored JSON into a MobUser. An empty or whitespace-only file, or any
        /// exception, yields a fresh MobUser whose Role is empty, DefaultLocation is "0" and
        /// IsAuthenticated is false.
        /// </summary>
        public static MobUser GetMobUser()
        {
            var mobAuthUser = new MobUser();
            try
            {
                string auth = DependencyService.Get<ISaveAndLoad>().LoadText("Auth.txt").Trim();
                if (!string.IsNullOrEmpty(auth))
                {
                    var authUser = JsonConvert.DeserializeObject<MobUser>(auth);
                    return authUser;
                }
            }
            catch (Exception)
            {
                return mobAuthUser;
            }
            return mobAuthUser;
        }

        /// <summary>
        /// Hides the loading dialog and tells the user the server could not be reached.
        /// </summary>
        public static void ShowNoConnection()
        {
            UserDialogs.Instance.HideLoading();
            UserDialogs.Instance.Alert(NoConString, NoConStringTitle);
        }
    }
}
