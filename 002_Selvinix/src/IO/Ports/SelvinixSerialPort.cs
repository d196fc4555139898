/*
 * Wraps a System.IO.Ports.SerialPort behind ISerialPort and writes each setting both into a
 * SerialPortConfiguration and onto the port, so the two stay in step. Open opens the port and
 * wraps its BaseStream in a ClrStreamWrapper, and Read, Write and Flush pass through that wrapper.
 * Close drops the wrapper first, so those calls throw InvalidOperationException until the next
 * Open. Port errors are translated from SerialError to SerialPortError and raised through
 * ErrorReceived.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using Selvinix.Core.Extensions;
using Selvinix.IO.Ports.Resources;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Selvinix.IO.Ports
{
    internal sealed class SelvinixSerialPort : ISerialPort
    {
        private const string DefaultPortName = "COM1";

        private ClrStreamWrapper _stream;
        private readonly SerialPortConfiguration _config;
        private readonly System.Resources.ResourceManager _rm;

        internal ILogger Logger { get; set; } = NullLogger.Instance;
        /// <summary>
        /// Applies to the name-only and the parameterless constructors.
        /// </summary>
        internal static readonly BaudRate DefaultBaudRate = BaudRate.Baud38400;

        internal SelvinixSerialPort(SerialPortConfiguration config)
        {
            _config = config ?? throw new ArgumentNullException(nameof(config));
            // BaudRate converts to int implicitly; Parity is cast by number, so the library's
            // Parity members must share their values with System.IO.Ports.Parity.
            Port = new System.IO.Ports.SerialPort(config.Name)
            {
                BaudRate = config.BaudRate!,
                Parity = (System.IO.Ports.Parity)_config.Parity,
                StopBits = _config.StopBits.ToSystemStopBits(),
                DataBits = _config.DataBits.ToInt()
            };
            // Subscribed once here, and serialPort_ErrorReceived translates and forwards each port
            // error.
            Port.ErrorReceived += this.serialPort_ErrorReceived;
            // The messages for calls on a closed port come from the Strings resources in this
            // assembly.
            _rm = new System.Resources.ResourceManager("Selvinix.IO.Ports.Resources.Strings", Assembly.GetExecutingAssembly());
        }

        internal SelvinixSerialPort(string portName, BaudRate baudRate, Parity parity = Parity.None,
            StopBits stopBits = StopBits.One, DataBits dataBits = DataBits.Eight) : this(
            new SerialPortConfiguration
            {
                Name = portName,
                BaudRate = baudRate,
                Parity = parity,
                StopBits = stopBits,
                DataBits = dataBits
            })
        {
        }

        internal SelvinixSerialPort(string portName) : this(portName, DefaultBaudRate, Parity.None, StopBits.One,
            DataBits.Eight)
        {
        }

        /// <summary>
        /// Uses port COM1 with 38400 baud, no parity, one stop bit and eight data bits.
        /// </summary>
        internal SelvinixSerialPort() : this(DefaultPortName, DefaultBaudRate, Parity.None, StopBits.One, DataBits.Eight)
        {
        }

        internal System.IO.Ports.SerialPort Port { get; }

        //// Public Api

        public bool IsOpen => Port.IsOpen;

        public string PortName
        {
            get => Port.PortName;
            set
            {
                // The port is set first: SerialPort throws InvalidOperationException on a name
                // change while open, and the configuration then keeps its old name.
                Port.PortName = value ?? throw new ArgumentNullException(nameof(value));
                _config.Name = value;
            }
        }

        public BaudRate BaudRate
        {
            get => _config.BaudRate!;
            set
            {
                // Null is rejected before either the configuration or the port changes.
                _config.BaudRate = value ?? throw new ArgumentNullException(nameof(value));
                Port.BaudRate = _config.BaudRate!;
            }
        }

        public Parity Parity
        {
            get => _config.Parity;
            set
            {
                _config.Parity = value;
                Port.Parity = (System.IO.Ports.Parity)_config.Parity;
            }
        }

        public StopBits StopBits
        {
            get => _config.StopBits;
            set
            {
                _config.StopBits = value;
                Port.StopBits = _config.StopBits.ToSystemStopBits();
            }
        }

        public DataBits DataBits
        {
            get => _config.DataBits;
            set
            {
                _config.DataBits = value;
                Port.DataBits = _config.DataBits.ToInt();
            }
        }

        public Task Open()
        {
            try
            {
                this.Port.Open();
            }
            catch (InvalidOperationException ioe)
            {
                // SerialPort.Open throws InvalidOperationException when this instance is already
                // open and UnauthorizedAccessException when access is denied, for example because
                // another process holds the port; both become PortInUseException with the original
                // as its inner exception.
                throw new PortInUseException(
                    "The port is already open.",
                    ioe);
            }
            catch (UnauthorizedAccessException suae)
            {
                throw new PortInUseException(
                    "The port is already open.",
                    suae);
            }
            catch (Exception e)
            {
                // Any other failure is logged with the port name and rethrown unchanged.
                Logger.LogError(e, "Error while opening {port}.", PortName);
                throw;
            }

            // Created only after a successful open, so Read, Write and Flush work from here until
            // Close.
            _stream = new ClrStreamWrapper(Port.BaseStream) {Logger = this.Logger };
            GC.SuppressFinalize(Port.BaseStream);
            // Opening is synchronous, so the returned task is already complete.
            return Task.CompletedTask;
        }

        public async Task Close()
        {
            try
            {
                // Cleared before closing, so Read, Write and Flush throw InvalidOperationException
                // from here on even if Port.Close fails.
                _stream = null;
                Port.Close();
                // The returned task completes 100 ms after the port has closed.
                await Task.Delay(100).ConfigureAwait(false);
            }
            catch (NullReferenceException nre)
            {
                Logger.LogWarning(nre, nre.Message);
            }
            catch (ObjectDisposedException ode)
            {
                Logger.LogWarning(ode, ode.Message);
            }
        }

        public event EventHandler<SerialPortError> ErrorReceived;

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// With disposing true the port's container, when it has one, is disposed too; the port
        /// itself is disposed in either case.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                Port.Container?.Dispose();
            }
            try
            {
                if (_stream != null && _stream.BaseStream!.CanRead)
                {
                    _stream.BaseStream.Flush();
                    _stream.BaseStream.Close();
                    GC.ReRegisterForFinalize(_stream);
                }
            }
            catch
            {
            }

            Port.Dispose();
        }

        public ValueTask Write(ReadOnlyMemory<byte> buffer, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) 
        {
            // IsOpen reflects the port itself, while _stream is null before Open and after Close;
            // failing either check gives the same InvalidOperationException.
            if (Port.IsOpen == false || _stream == null)
            {
                throw new InvalidOperationException(this._rm.FormatString(nameof(Strings.Ex_SerialPortClosed)));
            }

            return _stream.Write(buffer, cancellationToken);
        }

        public ValueTask<int> Read(Memory<byte> buffer, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) 
        {
            if (Port.IsOpen == false || _stream == null)
            {
                throw new InvalidOperationException(this._rm.FormatString(nameof(Strings.Ex_SerialPortClosed)));
            }

            return _stream.Read(buffer, cancellationToken);
        }

        public Task Flush(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken)) 
        {
            if (Port.IsOpen == false || _stream == null)
            {
                throw new InvalidOperationException(this._rm.FormatString(nameof(Strings.Ex_SerialPortClosed)));
            }

            return _stream.Flush(cancellationToken);
        }

        internal static string[] GetPortNames()
        {
            // Sorts by the number left after removing COM, so COM2 comes before COM10; a name that
            // does not parse gets int.MaxValue and goes last, and such names keep their original
            // order because OrderBy is stable.
            return System.IO.Ports.SerialPort.GetPortNames()
                .OrderBy(name =>
                    int.TryParse(name.Replace("COM", "", StringComparison.InvariantCulture), out var port)
                        ? port
                        : int.MaxValue).ToArray();
        }

        /// <summary>
        /// SerialPort raises ErrorReceived on a secondary thread, so handlers of the forwarded
        /// event run there too; any SerialError not listed becomes Unknown.
        /// </summary>
        private void serialPort_ErrorReceived(object sender, System.IO.Ports.SerialErrorReceivedEventArgs args)
        {
            SerialPortError error;

            switch (args.EventType)
            {
                case System.IO.Ports.SerialError.Frame:
                    error = SerialPortError.Frame;
                    break;
                case System.IO.Ports.SerialError.Overrun:
                    error = SerialPortError.Overrun;
                    break;
                case System.IO.Ports.SerialError.RXOver:
                    error = SerialPortError.RxOverflow;
                    break;
                case System.IO.Ports.SerialError.RXParity:
                    error = SerialPortError.RxParity;
                    break;
                case System.IO.Ports.SerialError.TXFull:
                    error = SerialPortError.TxFull;
                    break;
                default:
                    error = SerialPortError.Unknown;
                    break;
            }

            this.ErrorReceived?.Invoke(this, error);
        }
    }
}
