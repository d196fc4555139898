/*
 * Signals that a serial port could not be opened; its constructors are internal, so only this
 * assembly creates it.
 */
using System;

namespace Selvinix.IO.Ports
{
    public class PortInUseException : Exception
    {
        internal PortInUseException(string message) : base(message)
        {
        }

        internal PortInUseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        internal PortInUseException()
        {
        }
    }
}
