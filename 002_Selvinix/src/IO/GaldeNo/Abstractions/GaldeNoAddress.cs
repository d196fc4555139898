/*
 * Wraps a one-byte device address with value equality and range checks. Any byte can be stored,
 * and IsValidAddress decides whether it lies in an allowed range. The static properties build the
 * well-known addresses.
 */
using Selvinix.Binary.Extensions;
using Selvinix.Core;
using System.Collections.Generic;

namespace Selvinix.IO.GaldeNo.Abstractions
{
	internal sealed class GaldeNoAddress : ValueObject
	{
        #region Constants

        /// <summary>
        /// These constants define the only accepted addresses. The aux range 58–63 sits just below
        /// the bootloader address, which sits just below the app range.
        /// </summary>
        private const byte BroadcastAddress = 42;

        private const byte BootloaderAddress = 64;

        private const byte MinAppAddress = 65;

        private const byte MaxAppAddress = 122;

        private const byte MinAuxAddress = 58;

        private const byte MaxAuxAddress = 63;

        #endregion // Constants

        #region Constructor

        /// <summary>
        /// The constructor does no validation: 0 or 255 are accepted and only fail later in
        /// IsValidAddress.
        /// </summary>
        internal GaldeNoAddress(byte value)
        {
            Value = value;
        }

        #endregion // Constructor

        #region Public properties

        /// <summary>
        /// These factories return a new instance on each call.
        /// </summary>
        internal static GaldeNoAddress Default { get { return new GaldeNoAddress(MinAppAddress); } }

        internal static GaldeNoAddress DefaultAux { get { return new GaldeNoAddress(MinAuxAddress); } }

        internal static GaldeNoAddress Broadcast { get { return new GaldeNoAddress(BroadcastAddress); } }

        internal static GaldeNoAddress Bootloader { get { return new GaldeNoAddress(BootloaderAddress); } }

        internal byte Value { get; }

        #endregion // Public properties

        #region Public methods

        /// <summary>
        /// Equality uses Value alone, so Broadcast == Broadcast is true even though each call
        /// builds a new object.
        /// </summary>
        protected override IEnumerable<object> GetEqualityComponents()
        {
            yield return Value;
        }

        /// <summary>
        /// Dereferences address, so converting a null GaldeNoAddress throws NullReferenceException.
        /// </summary>
        public static implicit operator byte(GaldeNoAddress address)
        {
            return address.Value;
        }

        /// <summary>
        /// Gives the same result as the implicit byte conversion, for callers that want an explicit
        /// call.
        /// </summary>
        internal byte ToByte()
        {
            return Value;
        }

        internal static GaldeNoAddress FromByte(byte value)
        {
            return new GaldeNoAddress(value);
        }

        /// <summary>
        /// Value 65 prints as "Address: &lt;0x41&gt;".
        /// </summary>
        public override string ToString() { return $"Address: <{Value.ToHexString()}>"; }

        #endregion // Public methods

        #region Internal methods

        internal bool IsValidAddress()
        {
            // Accepted values are 42, 64, 58 to 63 and 65 to 122, so 58 through 122 forms one
            // unbroken block. Values 57 and 123 return false.
            switch (Value)
            {
                case BroadcastAddress: return true;
                case BootloaderAddress: return true;
                default:
                    {
                        if (Value >= MinAppAddress
                            && Value <= MaxAppAddress)
                        {
                            return true;
                        }
                        else if (Value >= MinAuxAddress
                            && Value <= MaxAuxAddress)
                        {
                            return true;
                        }
                        return false;
                    }
            }
        }

        #endregion // Internal methods
    }
}
