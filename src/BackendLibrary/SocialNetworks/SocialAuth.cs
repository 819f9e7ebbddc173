/*
 * Turns the address an OAuth sign-in page returns to into a signed-in account. GetUrlParameters
 * splits the fragment or query into decoded name-value pairs. ApplyAccessToken takes the token,
 * user id and email from them, stores them on the network's account, adds it to the model under
 * the model lock and schedules a save.
 */
using System;
using System.Collections.Generic;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.LogFolder;

namespace BackendLibrary.SocialNetworks
{
    /// <summary>
    /// Reads the result of an OAuth sign-in page (the parameters after '#' or '?' of the page it
    /// returns to) into the model's account of that network.
    /// </summary>
    internal static class SocialAuth
    {
        public static Dictionary<string, string> GetUrlParameters(string url)
        {
            var parameters = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(url))
            {
                return parameters;
            }
            // The fragment is preferred: in "a?x=1#access_token=t" only access_token is read, and
            // the query before '#' is ignored.
            var start = url.IndexOf('#');
            if (start < 0)
            {
                start = url.IndexOf('?');
            }
            if (start < 0)
            {
                return parameters;
            }
            // A further '#' also splits pairs, so "#a=1#b=2" gives both a and b.
            foreach (var pair in url.Substring(start + 1).Split(new[] {'&', '#'}, StringSplitOptions.RemoveEmptyEntries))
            {
                var separator = pair.IndexOf('=');
                // Pairs with no '=' or an empty name are skipped, and a repeated name keeps its
                // last value.
                if (separator > 0)
                {
                    parameters[pair.Substring(0, separator)] = Uri.UnescapeDataString(pair.Substring(separator + 1));
                }
            }
            return parameters;
        }

        /// <summary>
        /// True when the url carried an access token; the account is then signed in and its
        /// profile is downloaded.
        /// </summary>
        public static bool ApplyAccessToken(string url, SocialAccount.SocialNetworkType type, SocialAccount current, string userIdParameter)
        {
            var parameters = GetUrlParameters(url);
            string token;
            if (!parameters.TryGetValue("access_token", out token) || string.IsNullOrEmpty(token))
            {
                string error;
                if (parameters.TryGetValue("error", out error))
                {
                    LpLogger.LOG_W("Sign-in to " + type + " failed: " + error);
                }
                return false;
            }
            // An existing account is updated in place and keeps its likes; otherwise a new, empty
            // account of the network is used.
            var account = current ?? new SocialAccount(type);
            account.AccessToken = token;
            string value;
            // The name of the id parameter differs by network, and null means the reply carries
            // none.
            if (userIdParameter != null && parameters.TryGetValue(userIdParameter, out value))
            {
                account.Id = value;
            }
            if (parameters.TryGetValue("email", out value))
            {
                account.Email = value;
            }
            lock (Model.Lock)
            {
                SocialMethods.AddAccount(account);
            }
            Engine.ScheduleSaveModelImmediately();
            return true;
        }
    }
}
