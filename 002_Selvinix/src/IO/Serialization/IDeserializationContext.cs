/*
 * Reads values in sequence from a source that tracks its position. Reads can be raw bytes,
 * fixed-size primitives, bit groups or a value of a runtime Type. It is IDisposable, so callers
 * should dispose it when finished.
 */
using System;

namespace Selvinix.IO.Serialization
{
    internal interface IDeserializationContext : IDisposable
    {
        double Position { get; }

        int RemainingBytes { get; }

        void Seek(double position);

        byte[] GetBytes(int count);

        /// <summary>
        /// Positions, sizes and offsets are doubles, which lets them fall inside a byte, as
        /// sub-byte reads like GetBits may need.
        /// </summary>
        object GetValue(Type type, double byteSize = -1, double? offset = null);

        char GetChar();

        byte GetByte();

        short GetInt16();

        ushort GetUInt16();

        int GetInt32();

        uint GetUInt32();

        long GetInt64();

        ulong GetUInt64();

        float GetSingle();

        double GetDouble();

        bool GetBoolean();

        Bits GetBits(int sizeInBits);
    }
}
