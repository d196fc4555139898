/*
 * Defines an exception that can carry the failed request and a GaldeNoError, both visible only
 * inside the assembly.
 */
using System;

namespace Selvinix.IO.GaldeNo.Client
{
    public class GaldeNoException : Exception
    {
        internal GaldeNoError Error { get; }
        internal IGaldeNoRequest Request { get; }

        internal GaldeNoException(IGaldeNoRequest request, GaldeNoError error, string message)
            : base(message)
        {
            Request = request;
            Error = error;
        }

        /// <summary>
        /// Passes an empty message instead of using the default Exception message.
        /// </summary>
        internal GaldeNoException(IGaldeNoRequest request, GaldeNoError error)
            : this(request, error, String.Empty)
        {
        }

        /// <summary>
        /// Leaves Request null. The constructors that take no error keep Error at its type's
        /// default value.
        /// </summary>
        internal GaldeNoException(GaldeNoError error)
        {
            Error = error;
        }

        internal GaldeNoException()
        {
        }

        internal GaldeNoException(string message)
            : base(message)
        {
        }

        internal GaldeNoException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
