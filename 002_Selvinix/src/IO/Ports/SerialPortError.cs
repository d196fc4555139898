/*
 * Serial line error kinds, reported through ISerialPort.ErrorReceived.
 */
namespace Selvinix.IO.Ports
{
    internal enum SerialPortError
    {
        Frame,
        Overrun,
        RxOverflow,
        RxParity,
        TxFull,
        Unknown
    }
}
