/*
 * Wrapper for an HTTP API call's result: the content, the success flag, the status code and the
 * response headers.
 */
using System.Collections.Generic;
using System.Net;

namespace Ralrevel.Shared.Core.DTO
{
    public class ApiResponse<T>
    {
        public T Content { get; set; }
        public bool IsSuccessful { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public Dictionary<string, IEnumerable<string>> Headers { get; set; }
    }
}
