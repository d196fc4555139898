/*
 * Kinds of GaldeNo exchange failure: invalid address or command, nack, mismatched reply fields,
 * bad checksum, timeout.
 */
using Selvinix.IO.GaldeNo.Abstractions;
using System.Diagnostics.CodeAnalysis;

namespace Selvinix.IO.GaldeNo.Client
{
    internal enum GaldeNoError
    {
        Unknown,
        InvalidAddress,
        InvalidCommand,
        Nack,
        InvalidStartOfHeader,
        MismatchedAddress,
        MismatchedCommand,
        InvalidChecksum,
        DataExpectation,
        ReadTimeout
    }
}
