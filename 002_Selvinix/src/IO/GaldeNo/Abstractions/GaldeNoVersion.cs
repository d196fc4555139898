/*
 * Enumeration of protocol versions, each with a header size and a maximum data size. The derived
 * body and packet sizes add the checksum and the header.
 */
using Selvinix.Core;

namespace Selvinix.IO.GaldeNo.Abstractions
{
	internal class GaldeNoVersion : ValueEnum
	{
        #region Constructor

        /// <summary>
        /// The constructor is private, so V1 and V2 are the only instances.
        /// </summary>
        private GaldeNoVersion(int value, string displayName, int headerSize, int maxDataSize)
            : base(value, displayName) {
                HeaderSize = headerSize;
                MaxDataSize = maxDataSize;
        }

        #endregion // Constructor

        #region Public properties

        internal int HeaderSize { get; }

        internal int MaxDataSize { get; }

        /// <summary>
        /// A body is data plus checksum, and a packet is header plus body; for V2 that is 5 + 65535
        /// + ChecksumSize bytes.
        /// </summary>
        internal int MaxBodySize { get { return MaxDataSize + GaldeNoConstants.ChecksumSize; } }

        internal int MaxPacketSize { get { return HeaderSize + MaxBodySize; } }

        internal static GaldeNoVersion Default { get { return V2; } }

        /// <summary>
        /// The maxima read V2 because it allows the largest data size.
        /// </summary>
        internal static int MaxVersionDataSize { get { return V2.MaxDataSize; } }

        internal static int MaxVersionBodySize { get { return V2.MaxBodySize; } }

        internal static int MaxVersionPacketSize { get { return V2.MaxPacketSize; } }

        #endregion // Public properties

        #region Enumerated values

        internal static readonly GaldeNoVersion V1 = new GaldeNoVersion(0, "Legacy", 4, byte.MaxValue);

        internal static readonly GaldeNoVersion V2 = new GaldeNoVersion(1, "Extended", 5, ushort.MaxValue);

        #endregion // Enumerated values
    }
}
