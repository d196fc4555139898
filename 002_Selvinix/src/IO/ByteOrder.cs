/*
 * Two byte orders: least or most significant byte first.
 */
namespace Selvinix.IO
{
	internal enum ByteOrder
	{
		LittleEndian,
		BigEndian,
	}
}
