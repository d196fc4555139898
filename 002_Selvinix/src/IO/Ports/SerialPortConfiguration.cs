/*
 * Holds the five serial settings as a mutable value object that SelvinixSerialPort keeps in step
 * with its underlying SerialPort. Name and BaudRate reject null; Parity and StopBits start at
 * their enums' zero values and DataBits at Eight.
 */
using System;
using System.Collections.Generic;
using Selvinix.Core;

namespace Selvinix.IO.Ports
{
    internal class SerialPortConfiguration : ValueObject
    {
        private string _name = string.Empty;

        internal string Name
        {
            get => _name;
            set => _name = value ?? throw new ArgumentNullException(nameof(value));
        }
        
        /// <summary>
        /// The default here is 19200, but SelvinixSerialPort constructors default to 38400.
        /// </summary>
        private BaudRate _baudRate = BaudRate.Baud19200;
        internal BaudRate BaudRate
        {
            get => _baudRate;
            set => _baudRate = value ?? throw new ArgumentNullException(nameof(value));
        }
        
        internal Parity Parity { get; set; }
        internal StopBits StopBits { get; set; }
        internal DataBits DataBits { get; set; } = DataBits.Eight;

        /// <summary>
        /// Two configurations are equal when all five settings match, with BaudRate compared by its
        /// value.
        /// </summary>
        protected override IEnumerable<object?> GetEqualityComponents()
        {
            yield return _name;
            yield return _baudRate;
            yield return Parity;
            yield return StopBits;
            yield return DataBits;
        }
    }
}
