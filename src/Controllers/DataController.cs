/*
 * Wraps a remote HTTP API as static async calls that return models ready for the app. Each method
 * appends an endpoint name to serverUrl and sends a form-encoded body, which in most cases carries
 * the auth string from Helpers.Helpers.GetAuthString. GetCalendarEvents is the exception: it is a
 * plain GET with no body. On a success status the JSON reply is parsed with Newtonsoft into the
 * method's return type. Otherwise a value made before the request (an empty list, a new model, a
 * fixed string or false) is returned. Login, logout and token registration also read or write
 * "Auth.txt" and "token.txt" through the ISaveAndLoad dependency service.
 */
using Galnetec.Models;
using ZensaLin.Helpers;
using ZensaLin.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZensaLin.Controllers
{
    /// <summary>
    /// Holds no state besides serverUrl. Each method creates its own HttpClient and builds its own
    /// form, so the methods depend on one another only through that field and the stored files.
    /// </summary>
    public static class DataController
    {
        /// <summary>
        /// Every endpoint name is appended to this base by plain string concatenation, so it must
        /// end with a slash; with "GetClientsList" the address ends in "/Data/GetClientsList". The
        /// field is public and writable, so changing it redirects every later call.
        /// </summary>
        public static string serverUrl = "https://fitness-club.example/Data/";


        /// <summary>
        /// Posts only the auth string to GetClientsList and returns the parsed client list. The
        /// list starts empty and is replaced only on a success status, so a failed status or an
        /// exception yields that empty list.
        /// </summary>
        public static async Task<List<Client2>> GetClients()
        {

            var listUrl = "GetClientsList";
            // The auth string is fetched before the try block, so an exception thrown by
            // GetAuthString is not caught here and surfaces from the awaited task instead of
            // producing the empty list.
            var authString = Helpers.Helpers.GetAuthString();

            List<Client2> clientsList = new List<Client2>();

            try
            {
                var httpClient = new HttpClient();

                var keyValues = new List<KeyValuePair<string, string>>
                { 
                    new KeyValuePair<string, string>("authString", authString),
                };

                var requestContent = new FormUrlEncodedContent(keyValues);
                var url = new Uri((serverUrl + listUrl));

                // The using block disposes the response even when the return inside it leaves the
                // method early.
                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        clientsList = JsonConvert.DeserializeObject<List<Client2>>(content);
                        return clientsList;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception is caught here, from building the URI through parsing the JSON.
                // A body that fails to parse throws before the assignment, so the caller gets the
                // same empty list as for an empty result.
                return clientsList;
            }

            // Reached only when the status code is not a success; the list is still the empty one
            // made at the start.
            return clientsList;
        }

        /// <summary>
        /// Fetches the class schedule with a GET to PopulateScheduleClasses. It is the only call
        /// here with no form body, so no auth string is sent.
        /// </summary>
        public static async Task<List<Appointment>> GetCalendarEvents()
        {
            List<Appointment> lstAppointments = new List<Appointment>();

            try
            {
                var httpClient = new HttpClient();

                var url = new Uri((serverUrl + "PopulateScheduleClasses"));

                // Both the request and the body are awaited.
                using (var response = await httpClient.GetAsync(url))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        lstAppointments = JsonConvert.DeserializeObject<List<Appointment>>(content);
                        return lstAppointments;
                    }
                }
            }
            catch (Exception ex)
            {
                return lstAppointments;
            }

            return lstAppointments;
        }

        /// <summary>
        /// Posts the auth string to GetPtSessionsList and returns the sessions parsed as
        /// Appointment objects, the same type GetCalendarEvents returns. A failed status or
        /// exception gives an empty list.
        /// </summary>
        public static async Task<List<Appointment>> GetPtEvents()
        {
            List<Appointment> lstAppointments = new List<Appointment>();

            try
            {
                var authString = Helpers.Helpers.GetAuthString();

                var keyValues = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("authString", authString)
                };

                var requestContent = new FormUrlEncodedContent(keyValues);
                var httpClient = new HttpClient();

                var url = new Uri((serverUrl + "GetPtSessionsList"));

                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        lstAppointments = JsonConvert.DeserializeObject<List<Appointment>>(content);
                        return lstAppointments;
                    }
                }
            }
            catch (Exception ex)
            {
                return lstAppointments;
            }

            return lstAppointments;
        }

        /// <summary>
        /// Posts the date string exactly as given, together with the auth string, to
        /// GetListEventsPerDay. The date is neither parsed nor checked here, so its format has to
        /// be one the server accepts.
        /// </summary>
        public static async Task<List<SqlAppointment>> GetAllDayEvents(string date)
        {
            List<SqlAppointment> classesListDay = new List<SqlAppointment>();

            try
            {
                var httpClient = new HttpClient();

                var authString = Helpers.Helpers.GetAuthString();

                var keyValues = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("date", date),
                    new KeyValuePair<string, string>("authString", authString)
                };

                var requestContent = new FormUrlEncodedContent(keyValues);

                var url = new Uri((serverUrl + "GetListEventsPerDay"));

                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        classesListDay = JsonConvert.DeserializeObject<List<SqlAppointment>>(content);
                        return classesListDay;
                    }
                }
            }
            catch (Exception ex)
            {
                return classesListDay;
            }

            return classesListDay;
        }

        /// <summary>
        /// Same request shape as GetAllDayEvents, with keys "date" and "authString", but sent to
        /// GetListPtPerDay. Both return SqlAppointment lists and an empty list on failure.
        /// </summary>
        public static async Task<List<SqlAppointment>> GetListPtPerDay(string date)
        {
            List<SqlAppointment> classesListDay = new List<SqlAppointment>();

            try
            {
                var authString = Helpers.Helpers.GetAuthString();
                var httpClient = new HttpClient();

                var keyValues = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("date", date),
                    new KeyValuePair<string, string>("authString", authString)
                };

                var requestContent = new FormUrlEncodedContent(keyValues);
                var url = new Uri((serverUrl + "GetListPtPerDay"));

                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        classesListDay = JsonConvert.DeserializeObject<List<SqlAppointment>>(content);
                        return classesListDay;
                    }
                }
            }
            catch (Exception ex)
            {
                return classesListDay;
            }

            return classesListDay;

        }

        /// <summary>
        /// position is optional; when it is null or empty, the form carries only the auth string and
        /// class id.
        /// </summary>
        public static async Task<BookResult> PerformBooking(string sqlApId, string position = "")
        {
            // The failure value is a BookResult from its parameterless constructor, returned
            // unchanged on a failed status or any exception.
            BookResult isBooked = new BookResult();

            try
            {
                var httpClient = new HttpClient();
                FormUrlEncodedContent requestContent;

                // Both branches build the form with the same first two keys in the same order, and
                // only the else branch appends the position. A change to the shared keys therefore
                // has to be made in both branches.
                if (string.IsNullOrEmpty(position))
                {
                    var keyValues = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("authString", Helpers.Helpers.GetAuthString()),
                        new KeyValuePair<string, string>("classId", sqlApId)
                    };
                    requestContent = new FormUrlEncodedContent(keyValues);
                }
                else
                {
                    var keyValues = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>("authString", Helpers.Helpers.GetAuthString()),
                        new KeyValuePair<string, string>("classId", sqlApId),
                        new KeyValuePair<string, string>("positon", position)
                    };
                    requestContent = new FormUrlEncodedContent(keyValues);
                }


                var url = new Uri((serverUrl + "PerformBooking"));

                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        isBooked = JsonConvert.DeserializeObject<BookResult>(content);
                        return isBooked;
                    }
                }
            }
            catch (Exception ex)
            {
                return isBooked;
            }

            return isBooked;

        }

        /// <summary>
        /// Posts the auth string and class id to CancelBooking under the same keys PerformBooking
        /// uses, with no position. The reply is parsed into the same BookResult type, and a failed
        /// status or exception returns a new BookResult.
        /// </summary>
        public static async Task<BookResult> CancelBooking(string sqlApId)
        {
            BookResult isBooked = new BookResult();

            try
            {
                var httpClient = new HttpClient();

                var keyValues = new List<KeyValuePair<string, string>>
                {
                        new KeyValuePair<string, string>("authString", Helpers.Helpers.GetAuthString()),
                        new KeyValuePair<string, string>("classId", sqlApId)
                };

                var requestContent = new FormUrlEncodedContent(keyValues);
                var url = new Uri((serverUrl + "CancelBooking"));

                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        isBooked = JsonConvert.DeserializeObject<BookResult>(content);
                        return isBooked;
                    }
                }
            }
            catch (Exception ex)
            {
                return isBooked;
            }

            return isBooked;

        }

        /// <summary>
        /// Sends both dates as passed, unparsed, with the auth string to GetAvailableTrainers.
        /// Returns the parsed trainers, or an empty list on a failed status or exception.
        /// </summary>
        public static async Task<List<TrainerUser>> GetAvailableTrainers(string startDate, string endDate)
        {
            List<TrainerUser> trainerUsers = new List<TrainerUser>();
            try
            {
                var httpClient = new HttpClient();

                var keyValues = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("startDate", startDate),
                    new KeyValuePair<string, string>("endDate", endDate),
                    new KeyValuePair<string, string>("authString", Helpers.Helpers.GetAuthString())
                };

                var requestContent = new FormUrlEncodedContent(keyValues);

                var url = new Uri((serverUrl + "GetAvailableTrainers"));

                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        trainerUsers = JsonConvert.DeserializeObject<List<TrainerUser>>(content);
                        return trainerUsers;
                    }
                }
            }
            catch (Exception ex)
            {
                return trainerUsers;
            }

            return trainerUsers;
        }

        /// <summary>
        /// Posts only the auth string to GetMembershipInfo and returns the parsed model. On failure
        /// it returns a model from the parameterless constructor.
        /// </summary>
        public static async Task<MembershipViewModel> GetMembershipInfo()
        {
            MembershipViewModel membershipViewModel = new MembershipViewModel();
            try
            {
                var httpClient = new HttpClient();

                var keyValues = new List<KeyValuePair<string, string>>
                      {
                            new KeyValuePair<string, string>("authString", Helpers.Helpers.GetAuthString())
                      };

                var requestContent = new FormUrlEncodedContent(keyValues);

                var url = new Uri((serverUrl + "GetMembershipInfo"));

                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        membershipViewModel = JsonConvert.DeserializeObject<MembershipViewModel>(content);
                        return membershipViewModel;
                    }
                }
            }
            catch (Exception ex)
            {
                return membershipViewModel;
            }

            return membershipViewModel;

        }

        /// <summary>
        /// Same pattern as GetMembershipInfo, but posts to GetUserMessages and returns a list that
        /// is empty on a failed status or exception.
        /// </summary>
        public static async Task<List<MessageInfo>> GetUserMessages()
        {
            List<MessageInfo> messages = new List<MessageInfo>();
            try
            {
                var httpClient = new HttpClient();

                var keyValues = new List<KeyValuePair<string, string>>
                      {
                            new KeyValuePair<string, string>("authString", Helpers.Helpers.GetAuthString())
                      };

                var requestContent = new FormUrlEncodedContent(keyValues);

                var url = new Uri((serverUrl + "GetUserMessages"));

                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        messages = JsonConvert.DeserializeObject<List<MessageInfo>>(content);
                        return messages;
                    }
                }
            }
            catch (Exception ex)
            {
                return messages;
            }

            return messages;

        }

        /// <summary>
        /// This is the only call that sends raw credentials instead of the auth string, under the
        /// form keys "userName" and "pass".
        /// </summary>
        public static async Task<MobUser> AuthenticateUser(string userName, string userPass)
        {
            // Stays a default MobUser if the request fails. On a success status it is replaced by
            // the parsed reply, whether or not the server authenticated the user.
            MobUser mobUser = new MobUser();
            try
            {
                var httpClient = new HttpClient();

                var keyValues = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("userName", userName),
                    new KeyValuePair<string, string>("pass", userPass)
                };

                var requestContent = new FormUrlEncodedContent(keyValues);

                var url = new Uri((serverUrl + "AuthenticateUser"));

                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        mobUser = JsonConvert.DeserializeObject<MobUser>(content);

                        // Only an authenticated reply is saved and triggers token registration.
                        // When IsAuthenticated is false, the final return gives back the parsed
                        // user rather than the default one.
                        if (mobUser.IsAuthenticated)
                        {
                            // The whole user is written as JSON to "Auth.txt", and this save is
                            // awaited first, so the file already holds the new login when
                            // SendRegistrationToken runs.
                            await DependencyService.Get<ISaveAndLoad>().SaveTextAsync("Auth.txt", JsonConvert.SerializeObject(mobUser));
                            // Reads whatever is stored in "token.txt" and sends it with
                            // Device.RuntimePlatform as the device type. SendRegistrationToken
                            // catches its own exceptions, so a failed registration still lets the
                            // login return the user.
                            await SendRegistrationToken(await DependencyService.Get<ISaveAndLoad>().LoadTextAsync("token.txt"), Device.RuntimePlatform);
                            return mobUser;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return mobUser;
            }

            // Reached on a non-success status, or when the server answered but did not
            // authenticate the user.
            return mobUser;
        }

        /// <summary>
        /// Posts the schedule's start and end dates, trainer id and client id, plus the auth string
        /// and the caller's type text, to AddPtSessions. Returns the server's reply as a string.
        /// </summary>
        public static async Task<string> AddPtSchedule(PtSchedule ptSchedule, string type)
        {
            // The failure value is the text "false", not a bool. Because the catch block below is
            // empty, an exception also falls through to the final return and yields this text.
            string isSucceed = "false";

            try
            {
                var authString = Helpers.Helpers.GetAuthString();
                var httpClient = new HttpClient();

                var requestContent = new FormUrlEncodedContent(new[]
                       {
                            new KeyValuePair<string, string>("startDate", ptSchedule.StartDate),
                            new KeyValuePair<string, string>("endDate", ptSchedule.EndDate),
                            new KeyValuePair<string, string>("trainerId", ptSchedule.TrainerID),
                            new KeyValuePair<string, string>("clientId", ptSchedule.ClientID),
                            new KeyValuePair<string, string>("authString", authString),
                            new KeyValuePair<string, string>("type", type)
                       });

                var url = new Uri((serverUrl + "AddPtSessions"));

                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        // The body is read as a JSON value, so a quoted string in the reply comes
                        // back without its quotes.
                        isSucceed = JsonConvert.DeserializeObject<string>(content);
                        return isSucceed;
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return isSucceed;
        }

        /// <summary>
        /// Posts the command parameter with the auth string to UpdatePtSession. The string is
        /// passed through untouched, so callers build its whole content.
        /// </summary>
        public static async Task<string> UpdatePtSession(string cmdParam)
        {

            // Here the failure value is the empty string, unlike "false" in AddPtSchedule, so
            // callers of the two methods have to check for different text.
            string isSucceed = "";

            try
            {
                var authString = Helpers.Helpers.GetAuthString();
                var httpClient = new HttpClient();

                var requestContent = new FormUrlEncodedContent(new[]
                       {
                            new KeyValuePair<string, string>("cmdParam", cmdParam),
                            new KeyValuePair<string, string>("authString", authString)
                       });

                var url = new Uri((serverUrl + "UpdatePtSession"));

                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        isSucceed = JsonConvert.DeserializeObject<string>(content);
                        return isSucceed;
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return isSucceed;

        }

        /// <summary>
        /// Asks the server to log out this device's token. Only if the reply is true is "Auth.txt"
        /// emptied; otherwise the local login is kept.
        /// </summary>
        public static async Task<bool> PerformLogout()
        {
            bool isLoggedOut = false;
            // Created outside the try block, unlike in the other methods, so the constructor call
            // is not covered by the catch below.
            var httpClient = new HttpClient();

            try
            {
                // Uses the synchronous LoadText, so the file is read before the form is built. It
                // reads the same file that SendRegistrationToken writes after a successful
                // registration.
                var token = DependencyService.Get<ISaveAndLoad>().LoadText("token.txt");
                var requestContent = new FormUrlEncodedContent(new[]
                       {
                            new KeyValuePair<string, string>("authString", Helpers.Helpers.GetAuthString()),
                            new KeyValuePair<string, string>("token", token)
                });

                var url = new Uri((serverUrl + "LogOut"));

                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        isLoggedOut = JsonConvert.DeserializeObject<bool>(content);
                        // A true reply is the only path that clears the stored login. A false
                        // reply leaves "Auth.txt" as it was and returns false.
                        if (isLoggedOut)
                        {
                            // Writes an empty string over the user JSON that AuthenticateUser
                            // saved.
                            await DependencyService.Get<ISaveAndLoad>().SaveTextAsync("Auth.txt", "");
                        }
                        return isLoggedOut;
                    }
                }
            }
            catch (Exception ex)
            {
                return isLoggedOut;
            }

            return false;
        }

        /// <summary>
        /// Posts only the auth string to GetAboutUs and returns the parsed model. On failure it
        /// returns a model from the parameterless constructor.
        /// </summary>
        public static async Task<AboutUsModel> GetAboutUs()
        {
            AboutUsModel aboutUsModel = new AboutUsModel();
            try
            {
                var httpClient = new HttpClient();

                var keyValues = new List<KeyValuePair<string, string>>
                      {
                            new KeyValuePair<string, string>("authString", Helpers.Helpers.GetAuthString())
                      };

                var requestContent = new FormUrlEncodedContent(keyValues);

                var url = new Uri((serverUrl + "GetAboutUs"));

                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        aboutUsModel = JsonConvert.DeserializeObject<AboutUsModel>(content);
                        return aboutUsModel;
                    }
                }
            }
            catch (Exception ex)
            {
                return aboutUsModel;
            }

            return aboutUsModel;

        }

        /// <summary>
        /// Registers a token for the given device type with SetRegToken. The token is stored in
        /// "token.txt" only after a success status, so the file holds the last token this method
        /// got accepted. Nothing is returned and every exception is swallowed, so callers cannot
        /// tell whether registration happened.
        /// </summary>
        public static async Task SendRegistrationToken(string token, string devType)
        {
            try
            {
                var authString = Helpers.Helpers.GetAuthString();
                var httpClient = new HttpClient();
                // Unlike the other methods, the address is kept as a string and turned into a Uri
                // just before posting; the result is the same base-plus-endpoint form.
                var url = serverUrl + "SetRegToken";
                var requestContent = new FormUrlEncodedContent(new[]
                       {
                            new KeyValuePair<string, string>("token", token),
                            new KeyValuePair<string, string>("authString", authString),
                            new KeyValuePair<string, string>("devType", devType),
                       });


                var uri = new Uri(url);
                using (var response = await httpClient.PostAsync(uri, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        // Saving only after the success check leaves "token.txt" unchanged when
                        // the server rejects the request or the call throws.
                        await DependencyService.Get<ISaveAndLoad>().SaveTextAsync("token.txt", token);
                    }
                }
            }
            catch (Exception ex)
            {

            }


        }

        /// <summary>
        /// Posts the text as "feedbackMsg" to the SubmitRegistration endpoint. A true reply means the
        /// server accepted it; every failure path yields false.
        /// </summary>
        public static async Task<bool> SubmitFeedback(string feedback)
        {
            // Start value returned on the exception path. The final return gives false directly,
            // which matches, since this variable changes only after a success status.
            bool serverResponse = false;

            try
            {
                var httpClient = new HttpClient();

                var keyValues = new List<KeyValuePair<string, string>>
                      {
                            new KeyValuePair<string, string>("authString", Helpers.Helpers.GetAuthString()),
                            new KeyValuePair<string, string>("feedbackMsg", feedback)
                };

                var requestContent = new FormUrlEncodedContent(keyValues);

                var url = new Uri((serverUrl + "SubmitRegistration"));

                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();

                        serverResponse = JsonConvert.DeserializeObject<bool>(content);
                        return serverResponse;
                    }
                }
            }
            catch (Exception ex)
            {
                return serverResponse;
            }

            return false;
        }

        /// <summary>
        /// Posts msgId, rating and idPt, all as strings, with the auth string to SetPtRating, and
        /// returns the server's reply text.
        /// </summary>
        public static async Task<string> SubmitRating(string msgId, string rating, string idPt)
        {
            // The failure value is the text "0", a third convention beside "false" in
            // AddPtSchedule and "" in UpdatePtSession. It is returned unchanged on a non-success
            // status or an exception.
            string serverResponse = "0";

            try
            {
                var httpClient = new HttpClient();

                var keyValues = new List<KeyValuePair<string, string>>
                {
                        new KeyValuePair<string, string>("authString", Helpers.Helpers.GetAuthString()),
                        new KeyValuePair<string, string>("msgId", msgId),
                        new KeyValuePair<string, string>("rating", rating),
                        new KeyValuePair<string, string>("idPt", idPt)
                };

                var requestContent = new FormUrlEncodedContent(keyValues);

                var url = new Uri((serverUrl + "SetPtRating"));

                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        serverResponse = JsonConvert.DeserializeObject<string>(content);
                        return serverResponse;
                    }
                }
            }
            catch (Exception ex)
            {
                return serverResponse;
            }

            return serverResponse;
        }

        /// <summary>
        /// Posts only the auth string to GetLoyaltyPoints and returns the parsed model. On a failed
        /// status or exception it returns a model from the parameterless constructor.
        /// </summary>
        public static async Task<LoyaltyPointsModel> GetLoyaltyPoints()
        {
            LoyaltyPointsModel loyaltyPointsModel = new LoyaltyPointsModel();
            try
            {
                var httpClient = new HttpClient();

                var keyValues = new List<KeyValuePair<string, string>>
                {
                            new KeyValuePair<string, string>("authString", Helpers.Helpers.GetAuthString())
                };

                var requestContent = new FormUrlEncodedContent(keyValues);

                var url = new Uri((serverUrl + "GetLoyaltyPoints"));

                using (var response = await httpClient.PostAsync(url, requestContent))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        loyaltyPointsModel = JsonConvert.DeserializeObject<LoyaltyPointsModel>(content);
                        return loyaltyPointsModel;
                    }
                }
            }
            catch (Exception ex)
            {
                return loyaltyPointsModel;
            }

            return loyaltyPointsModel;
        }
    }
}
