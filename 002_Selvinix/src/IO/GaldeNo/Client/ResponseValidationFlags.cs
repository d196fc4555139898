/*
 * Bit flags selecting reply checks; All sets the low 16 bits, which covers every defined flag in
 * bits 0 through 6.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Selvinix.IO.GaldeNo.Client
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [Flags]
    internal enum ResponseValidationFlags
    {
        None = 0,
        StartOfHeader = 1,
        Address = 1 << 1,
        Command = 1 << 2,
        DataLength = 1 << 3,
        Checksum = 1 << 4,
        Nack = 1 << 5,
        Ack = 1 << 6,
        All = 0b1111_1111_1111_1111
    }
}
