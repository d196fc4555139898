/*
 * Base DTO that carries the command code pair used to read and write its payload, plus a Valid
 * flag that starts false.
 */
using Selvinix.IO.Serialization;

namespace Selvinix.TL50
{
    // ByteOrder = Msb
    internal class GaldeNoDto : BinaryDto
    {
        #region Constructor

        /// <summary>
        /// Private protected, so only derived classes in this assembly can construct it.
        /// </summary>
        private protected GaldeNoDto(byte readCommand, byte writeCommand)
        {
            ReadCommandCode = readCommand;
            WriteCommandCode = writeCommand;
        }

        #endregion // Constructor

        #region Properties

        internal byte ReadCommandCode { get; }

        internal byte WriteCommandCode { get; }

        internal bool Valid { get; set; } = false;

        #endregion // Properties
    }
}
