/*
 * Sends GET, POST and PUT calls to the CRM API and turns each reply into an ApiResponse<T>. Each
 * method joins the configured base address with the endpoint and adds a bearer token when one is
 * given. It then sends through a shared retry policy that resends copies of the request on
 * HttpRequestException. The reply body is read as text and deserialized into T whatever the status
 * code. An exception inside the try is passed to the notification service and replaced by a failed
 * response with status ServiceUnavailable.
 */
namespace Ralrevel.Shared.Services.API
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Threading.Tasks;

    using Ralrevel.Shared.Core.DTO;
    using Ralrevel.Shared.Core.Extensions;

    using Config;

    using Newtonsoft.Json;

    using Notifications;

    using Polly;
    using Polly.Retry;

    public class ApiService<T> : IApiService<T>
    {
        private readonly IConfigurationService _configurationService;
        private readonly HttpClient _httpClient;
        private readonly INotificationService _notificationService;
        /// <summary>
        /// Built once in the constructor and shared by all three methods.
        /// </summary>
        private AsyncRetryPolicy retryPolicy;

        public ApiService(HttpClient httpClient, IConfigurationService configurationService, INotificationService notificationService)
        {
            _httpClient = httpClient;
            _configurationService = configurationService;
            _notificationService = notificationService;
            // Four waits of 1, 2, 4 and 8 seconds allow up to five sends and about 15 seconds of
            // waiting before the last HttpRequestException is rethrown into the catch. Replies
            // with an error status do not throw, so they are not retried.
            retryPolicy = Policy.Handle<HttpRequestException>()
                .WaitAndRetryAsync(new[]
                {
                    TimeSpan.FromSeconds(1),
                    TimeSpan.FromSeconds(2),
                    TimeSpan.FromSeconds(4),
                    TimeSpan.FromSeconds(8)
                });
        }

        public async Task<ApiResponse<T>> GetRequest(string endpoint, string token = null)
        {
            // The endpoint is appended as is, so any separator must already be in one of the two
            // strings. A result that is not an absolute URI makes new Uri throw into the catch.
            var url = $"{_configurationService.CrmApiBaseUrl}{endpoint}";
            var response = string.Empty;
            HttpResponseMessage responseMessage = null;

            try
            {
                using (var request = new HttpRequestMessage())
                {
                    request.Method = HttpMethod.Get;
                    request.RequestUri = new Uri(url);

                    // When token.HasValue() is false, the request goes out with no Authorization
                    // header.
                    if (token.HasValue())
                    {
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                    }

                    // The lambda assigns the captured responseMessage, so once the policy returns
                    // it holds the reply from the attempt that got through.
                    await retryPolicy.ExecuteAsync(async () => responseMessage = await _httpClient.SendAsync(Copy(request)));
                    response = await responseMessage.Content.ReadAsStringAsync();
                }

                // Content is deserialized even for error statuses. A body that does not fit T
                // throws into the catch, and the real status is then replaced by
                // ServiceUnavailable. Headers come from the response only, not from its content
                // headers.
                return new ApiResponse<T>
                {
                    Content = JsonConvert.DeserializeObject<T>(response),
                    IsSuccessful = responseMessage.IsSuccessStatusCode,
                    StatusCode = responseMessage.StatusCode,
                    Headers = responseMessage.Headers.ToDictionary(k => k.Key, v => v.Value)
                };
            }
            catch (Exception ex)
            {
                // Reports the error, then falls through to the fallback response.
                _notificationService.AddErrorTracking(ex);
            }

            // Fallback for every caught failure: default T, ServiceUnavailable and an empty header
            // map.
            return new ApiResponse<T>
            {
                Content = default(T),
                IsSuccessful = false,
                StatusCode = HttpStatusCode.ServiceUnavailable,
                Headers = new Dictionary<string, IEnumerable<string>>()
            };
        }

        public async Task<ApiResponse<T>> PostRequest(string endpoint, object parameterObj, string token = null)
        {
            var url = $"{_configurationService.CrmApiBaseUrl}{endpoint}";
            var content = new StringContent(JsonConvert.SerializeObject(parameterObj), Encoding.UTF8, "application/json");
            var response = string.Empty;
            HttpResponseMessage responseMessage = null;

            try
            {
                using (var request = new HttpRequestMessage())
                {
                    request.Method = HttpMethod.Post;
                    request.RequestUri = new Uri(url);
                    request.Content = content;

                    if (token.HasValue())
                    {
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                    }

                    // Same send, read and fallback steps as GetRequest, with the JSON body
                    // attached to every copy.
                    await retryPolicy.ExecuteAsync(async () => responseMessage = await _httpClient.SendAsync(Copy(request)));
                    response = await responseMessage.Content.ReadAsStringAsync();
                }

                return new ApiResponse<T>
                {
                    Content = JsonConvert.DeserializeObject<T>(response),
                    IsSuccessful = responseMessage.IsSuccessStatusCode,
                    StatusCode = responseMessage.StatusCode,
                    Headers = responseMessage.Headers.ToDictionary(k => k.Key, v => v.Value)
                };
            }
            catch (Exception ex)
            {
                _notificationService.AddErrorTracking(ex);
            }

            return new ApiResponse<T>
            {
                Content = default(T),
                IsSuccessful = false,
                StatusCode = HttpStatusCode.ServiceUnavailable,
                Headers = new Dictionary<string, IEnumerable<string>>()
            };
        }

        public async Task<ApiResponse<T>> PutRequest(string endpoint, object parameterObj, string token = null)
        {
            var url = $"{_configurationService.CrmApiBaseUrl}{endpoint}";
            var content = new StringContent(JsonConvert.SerializeObject(parameterObj), Encoding.UTF8, "application/json");
            var response = string.Empty;
            HttpResponseMessage responseMessage = null;

            try
            {
                using (var request = new HttpRequestMessage())
                {
                    request.Method = HttpMethod.Put;
                    request.RequestUri = new Uri(url);
                    request.Content = content;

                    if (token.HasValue())
                    {
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                    }

                    // Identical to PostRequest except for the PUT method.
                    await retryPolicy.ExecuteAsync(async () => responseMessage = await _httpClient.SendAsync(Copy(request)));
                    response = await responseMessage.Content.ReadAsStringAsync();
                }

                return new ApiResponse<T>
                {
                    Content = JsonConvert.DeserializeObject<T>(response),
                    IsSuccessful = responseMessage.IsSuccessStatusCode,
                    StatusCode = responseMessage.StatusCode,
                    Headers = responseMessage.Headers.ToDictionary(k => k.Key, v => v.Value)
                };
            }
            catch (Exception ex)
            {
                _notificationService.AddErrorTracking(ex);
            }

            return new ApiResponse<T>
            {
                Content = default(T),
                IsSuccessful = false,
                StatusCode = HttpStatusCode.ServiceUnavailable,
                Headers = new Dictionary<string, IEnumerable<string>>()
            };
        }

        // A request message is sent only once: each try of the retry policy sends a copy of it.
        private static HttpRequestMessage Copy(HttpRequestMessage request)
        {
            // The copy holds the same Content object, not a new one, so every attempt sends that
            // body. Headers are added without validation because the original already accepted
            // them.
            var copy = new HttpRequestMessage(request.Method, request.RequestUri) { Content = request.Content };
            foreach (var header in request.Headers)
                copy.Headers.TryAddWithoutValidation(header.Key, header.Value);
            return copy;
        }
    }
}
