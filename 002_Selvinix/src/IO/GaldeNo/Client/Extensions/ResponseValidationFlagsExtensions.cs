/*
 * Fluent helpers for building and testing a ResponseValidationFlags bit set. SetFlag, ClearFlag
 * and CheckFlag do the bit operations, each Use method sets one named flag, and each Eject method
 * clears it. Enums are values, so every method returns a new set and the caller must keep the
 * result, for example flags = flags.UseAddress().UseChecksum().
 */
namespace Selvinix.IO.GaldeNo.Client.Extensions
{
	internal static class ResponseValidationFlagsExtensions
    {
        #region Public methods

        internal static bool CheckFlag(this ResponseValidationFlags flags, ResponseValidationFlags value)
        {
            // Returns true if any bit of value is also in flags, so a combined value does not need
            // all of its bits present.
            return (flags & value) > 0;
        }

        internal static ResponseValidationFlags SetFlag(this ResponseValidationFlags flags, ResponseValidationFlags value)
        {
            // Setting a flag that is already set changes nothing, so Use calls can be repeated
            // safely.
            return flags | value;
        }

        internal static ResponseValidationFlags ClearFlag(this ResponseValidationFlags flags, ResponseValidationFlags value)
        {
            // Clearing a flag that is not set leaves flags unchanged, and a combined value clears
            // every bit it contains.
            return flags & ~(value);
        }

        #endregion // Public methods

        #region Set extensions

        internal static ResponseValidationFlags UseStartOfHeader(this ResponseValidationFlags flags)
        {
            // The Use methods can be chained in any order with the same result, since each one
            // only ORs in one flag.
            return flags.SetFlag(ResponseValidationFlags.StartOfHeader);
        }

        internal static ResponseValidationFlags UseAddress(this ResponseValidationFlags flags)
        {
            return flags.SetFlag(ResponseValidationFlags.Address);
        }

        internal static ResponseValidationFlags UseCommand(this ResponseValidationFlags flags)
        {
            return flags.SetFlag(ResponseValidationFlags.Command);
        }

        internal static ResponseValidationFlags UseDataLength(this ResponseValidationFlags flags)
        {
            return flags.SetFlag(ResponseValidationFlags.DataLength);
        }

        internal static ResponseValidationFlags UseChecksum(this ResponseValidationFlags flags)
        {
            return flags.SetFlag(ResponseValidationFlags.Checksum);
        }

        internal static ResponseValidationFlags UseNack(this ResponseValidationFlags flags)
        {
            return flags.SetFlag(ResponseValidationFlags.Nack);
        }

        internal static ResponseValidationFlags UseAck(this ResponseValidationFlags flags)
        {
            return flags.SetFlag(ResponseValidationFlags.Ack);
        }

        #endregion // Set extensions

        #region Clear extensions

        internal static ResponseValidationFlags EjectStartOfHeader(this ResponseValidationFlags flags)
        {
            // Each Eject method undoes the matching Use method, so UseNack().EjectNack() restores
            // the starting value only when Nack was not already set.
            return flags.ClearFlag(ResponseValidationFlags.StartOfHeader);
        }

        internal static ResponseValidationFlags EjectAddress(this ResponseValidationFlags flags)
        {
            return flags.ClearFlag(ResponseValidationFlags.Address);
        }

        internal static ResponseValidationFlags EjectCommand(this ResponseValidationFlags flags)
        {
            return flags.ClearFlag(ResponseValidationFlags.Command);
        }

        internal static ResponseValidationFlags EjectDataLength(this ResponseValidationFlags flags)
        {
            return flags.ClearFlag(ResponseValidationFlags.DataLength);
        }

        internal static ResponseValidationFlags EjectChecksum(this ResponseValidationFlags flags)
        {
            return flags.ClearFlag(ResponseValidationFlags.Checksum);
        }

        internal static ResponseValidationFlags EjectNack(this ResponseValidationFlags flags)
        {
            return flags.ClearFlag(ResponseValidationFlags.Nack);
        }

        internal static ResponseValidationFlags EjectAck(this ResponseValidationFlags flags)
        {
            return flags.ClearFlag(ResponseValidationFlags.Ack);
        }

        #endregion // Clear extensions
    }
}
