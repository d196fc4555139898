/*
 * Represents a positive serial bit rate as a value object whose equality rests on Value alone,
 * with common rates predefined. It converts implicitly to int, so it can be assigned straight to
 * SerialPort.BaudRate, and it is ordered by Value through the comparison operators, CompareTo, Max
 * and Min.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Selvinix.Core;

namespace Selvinix.IO.Ports
{
    internal class BaudRate : ValueObject
    {
        internal static readonly BaudRate Baud2400 = new BaudRate(2400);
        internal static readonly BaudRate Baud9600 = new BaudRate(9600);
        internal static readonly BaudRate Baud19200 = new BaudRate(19200);
        internal static readonly BaudRate Baud38400 = new BaudRate(38400);
        internal static readonly BaudRate Baud57600 = new BaudRate(57600);
        internal static readonly BaudRate Baud115200 = new BaudRate(115200);
        internal static readonly BaudRate Baud230400 = new BaudRate(230400);

        internal int Value { get; }
        
        internal BaudRate(int value)
        {
            // Zero and negative rates are rejected, so every instance, including those that Max
            // and Min build, holds a positive value.
            if (value <= 0) throw new System.ArgumentOutOfRangeException(nameof(value));
            Value = value;
        }

        protected override IEnumerable<object> GetEqualityComponents()
        {
            yield return Value;
        }

        public static implicit operator int(BaudRate value)
        {
            return value.Value;
        }


        internal int ToInt32() => Value;
        public override string ToString() => this.Value.ToString(CultureInfo.InvariantCulture);
        internal int CompareTo(BaudRate? other) => this > other ? 1 : this < other ? -1 : 0;
        /// <summary>
        /// Both operands must be non-null; the null-forgiving operators only silence the compiler.
        /// </summary>
        public static bool operator <(BaudRate? a, BaudRate? b) => a!.Value < b!.Value;
        public static bool operator >(BaudRate? a, BaudRate? b) => a!.Value > b!.Value;
        public static bool operator <=(BaudRate? a, BaudRate? b) => a!.Value <= b!.Value;
        public static bool operator >=(BaudRate? a, BaudRate? b) => a!.Value >= b!.Value;
        /// <summary>
        /// Builds a new instance from the largest value; an empty array makes Enumerable.Max throw
        /// InvalidOperationException.
        /// </summary>
        internal static BaudRate Max(params BaudRate[] rates) => new BaudRate(rates.Max(r => r.Value));
        internal static BaudRate Min(params BaudRate[] rates) => new BaudRate(rates.Min(r => r.Value));
    }
}
