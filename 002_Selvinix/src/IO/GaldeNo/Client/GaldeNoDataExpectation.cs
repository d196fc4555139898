/*
 * Holds a value-compared rule on reply data length that either accepts any length or requires one
 * exact length.
 */
using Selvinix.Core;
using System.Collections.Generic;

namespace Selvinix.IO.GaldeNo.Client
{
    internal sealed class GaldeNoDataExpectation : ValueObject
    {
        internal bool HasExpectedLength { get; }
        internal int Length { get; }

        internal GaldeNoDataExpectation(bool hasExpectedLength = false, int length = 0)
        {
            HasExpectedLength = hasExpectedLength;
            Length = length;
        }

        internal static GaldeNoDataExpectation Default => new GaldeNoDataExpectation(false, 0);

        /// <summary>
        /// With no expected length, every length passes. Otherwise only an exact match passes: for
        /// example, (true, 4) accepts 4 and rejects 3 or 5.
        /// </summary>
        internal bool IsSatisfiedBy(int dataLength)
        {
            return !HasExpectedLength || Length == dataLength;
        }

        internal bool IsSatisfiedBy(byte[] data)
        {
            return IsSatisfiedBy(data.Length);
        }

        protected override IEnumerable<object> GetEqualityComponents()
        {
            yield return HasExpectedLength;
            yield return Length;
        }
    }
}
