/*
 * Writes values in sequence at a position that Seek can move, mirroring IDeserializationContext.
 * The Add overloads take raw bytes, spans, primitives, Bits or untyped objects.
 */
using System;

namespace Selvinix.IO.Serialization
{
    internal interface ISerializationContext : IDisposable
    {
        double Position { get; }

        void Seek(double position);

        /// <summary>
        /// Only this untyped overload takes a byte size, and that size defaults to -1. The typed
        /// overloads take no size.
        /// </summary>
        void Add(object value, double sizeInBytes = -1);

        void Add(byte[] value);

        void Add(ReadOnlySpan<byte> value);

        void Add(char value);

        void Add(byte value);

        void Add(sbyte value);

        void Add(short value);

        void Add(ushort value);

        void Add(int value);

        void Add(uint value);

        void Add(long value);

        void Add(ulong value);

        void Add(float value);

        void Add(double value);

        void Add(bool value);

        void Add(Bits value);
    }
}
