/*
 * A serial port as a protocol stream, with name, baud rate, parity, stop bits and data bits, async
 * open and close, and line error events.
 */
using System;
using System.Threading.Tasks;

namespace Selvinix.IO.Ports
{
    internal interface ISerialPort
        : IProtocolStream,
          IDisposable
    {
        bool IsOpen { get; }

        string PortName { get; set; }

        BaudRate BaudRate { get; set; }
        Parity Parity { get; set; }
        StopBits StopBits { get; set; }
        DataBits DataBits { get; set; }

        Task Open();

        Task Close();

        event EventHandler<SerialPortError> ErrorReceived;
    }
}
