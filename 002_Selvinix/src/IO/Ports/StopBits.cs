namespace Selvinix.IO.Ports
{
    /// <summary>
    /// Specifies the number of stop bits used on the <see cref="SerialPort" /> object.
    /// </summary>
    /// <filterpriority>1</filterpriority>
    internal enum StopBits
    {
        /// <summary>
        /// Indicates that one stop bit be used.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        One,
        /// <summary>
        /// Indicates that two stop bits be used.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        Two,
        /// <summary>
        /// Indicates that 1.5 stop bits be used.
        /// </summary>
        /// <filterpriority>1</filterpriority>
        OnePointFive
    }
}
