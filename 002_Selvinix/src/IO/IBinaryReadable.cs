/*
 * Reads raw bytes, typed primitives or a value of a runtime Type from a disposable binary source.
 */
using System;
using System.Buffers;

namespace Selvinix.IO
{
	internal interface IBinaryReadable : IDisposable
	{
		int Read(Span<byte> buffer);
		byte[] ReadBytes(int count);
		object ReadValue(Type type);

		char ReadChar();
		byte ReadByte();
		Int16 ReadInt16();
		UInt16 ReadUInt16();
		Int32 ReadInt32();
		UInt32 ReadUInt32();
		Int64 ReadInt64();
		UInt64 ReadUInt64();
		Single ReadSingle();
		Double ReadDouble();
		Boolean ReadBoolean();
	}
}
