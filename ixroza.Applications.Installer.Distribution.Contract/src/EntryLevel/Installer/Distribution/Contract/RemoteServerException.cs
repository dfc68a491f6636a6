/*
 * Exception type for a failed remote server call that keeps an HTTP status code beside its
 * message, so callers can tell failures apart by StatusCode.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace ixroza.Applications.EntryLevel.Installer.Distribution.Contract
{
    [SuppressMessage ("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
    [Serializable]
    public class RemoteServerException : Exception
    {
        private HttpStatusCode myHttpStatusCode;

        public HttpStatusCode StatusCode { get => myHttpStatusCode; set => myHttpStatusCode = value; }

        public RemoteServerException(HttpStatusCode statusCode, string errorPhrase)
            : base(errorPhrase)
        {
            StatusCode = statusCode;
        }

        /// <summary>
        /// With no code given, the status defaults to InternalServerError (500), so StatusCode is
        /// never left at the enum's zero default.
        /// </summary>
        public RemoteServerException(string errorPhrase)
            : base(errorPhrase)
        {
            StatusCode = HttpStatusCode.InternalServerError;
        }
    }
}
