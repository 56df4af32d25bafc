/*
 * The licence server calls, over HTTP with JSON bodies, at the LicenseServerUrl of the licence
 * file: POST api/identity/token and api/identity/token/refresh, POST api/client/activate,
 * api/client/deactivate and api/client/keepalive, GET api/client/license. A call that cannot reach
 * the server, times out or is refused comes back as a failed result whose Data names the state.
 */
using Core.Contract.LicenseCenter;
using Core.Contract.LicenseCenter.ConcurrentLicense.Response;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace Core.Service.LicenseCenter.ConcurrentLicense
{
    /// <summary>
    /// Every licence call goes through SendAsync, which turns each outcome into a ServerReply.
    /// Callers check Succeeded and read fields from Body; on failure, Data names the state.
    /// </summary>
    internal static class LicenseServerClient
    {
        /// <summary>
        /// One HttpClient serves every call. When its 30-second timeout is exceeded the call ends
        /// in a TaskCanceledException, which is reported as LicenseServerTimeout.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer();

        /// <summary>
        /// Bearer and refresh tokens of the current session, shared by the licence services.
        /// </summary>
        internal static string Token { get; set; }
        internal static string RefreshToken { get; set; }

        internal static async Task<ServerReply> SendAsync(string serverUrl, HttpMethod method, string path, object body)
        {
            // Checked first, so a null or relative address from the licence file fails without
            // throwing.
            if (!Uri.TryCreate(serverUrl, UriKind.Absolute, out var baseUri))
            {
                return ServerReply.Fail(LicenseStatusEnum.InvalidLicenseServerUrl, "Invalid licence server address");
            }
            try
            {
                // The path is resolved against the base address by URI rules, so a last base path
                // segment without a trailing slash is replaced rather than kept.
                using (var request = new HttpRequestMessage(method, new Uri(baseUri, path)))
                {
                    // GET calls pass null and send no content.
                    if (body != null)
                    {
                        request.Content = new StringContent(Json.Serialize(body), Encoding.UTF8, "application/json");
                    }
                    // Every call, the login included, carries the current bearer token whenever
                    // one is set.
                    if (Token != null)
                    {
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    }
                    using (var response = await Http.SendAsync(request).ConfigureAwait(false))
                    {
                        var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // 401 and 403 are reported as AuthenticationFail, kept apart from other
                        // non-2xx statuses, which become LicenseServerError.
                        if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
                        {
                            return ServerReply.Fail(LicenseStatusEnum.AuthenticationFail, $"{(int)response.StatusCode} {response.ReasonPhrase}");
                        }
                        if (!response.IsSuccessStatusCode)
                        {
                            return ServerReply.Fail(LicenseStatusEnum.LicenseServerError, $"{(int)response.StatusCode} {response.ReasonPhrase}");
                        }
                        // An empty 2xx body gives an empty dictionary, so Read returns null. A
                        // body that is not valid JSON makes Deserialize throw ArgumentException,
                        // which the catch below reports as LicenseServerError.
                        return new ServerReply { Succeeded = true, Body = string.IsNullOrWhiteSpace(text) ? new Dictionary<string, object>() : Json.Deserialize<Dictionary<string, object>>(text) };
                    }
                }
            }
            catch (TaskCanceledException e)
            {
                // HttpClient reports its timeout as a cancelled task.
                return ServerReply.Fail(LicenseStatusEnum.LicenseServerTimeout, e.Message);
            }
            catch (Exception e) when (e is HttpRequestException || e is WebException || e is ArgumentException || e is InvalidOperationException)
            {
                // Only these exception types become failed replies; any other exception reaches
                // the caller. GetBaseException supplies the innermost message.
                return ServerReply.Fail(LicenseStatusEnum.LicenseServerError, e.GetBaseException().Message);
            }
        }

        internal class ServerReply : Result<LicenseStatusEnum>
        {
            public Dictionary<string, object> Body { get; set; }

            /// <summary>
            /// Values are whatever objects the deserialiser produced, so numbers and booleans come
            /// back as their ToString text. A missing key or a null value gives null.
            /// </summary>
            public string Read(string key) => Body != null && Body.TryGetValue(key, out var value) ? value?.ToString() : null;

            internal static ServerReply Fail(LicenseStatusEnum status, string message) =>
                new ServerReply { Succeeded = false, Data = status, Messages = new List<string> { message } };
        }
    }
}
