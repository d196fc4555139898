/*
 * Defines the exceptions thrown when the C++ module fails to load. ModuleLoadException carries the
 * failure message and the primary exception. ModuleLoadExceptionHandlerException adds a second,
 * nested exception raised while cleaning up after that failure, and its ToString prints both
 * exceptions in marked sections. The nested exception survives serialization because GetObjectData
 * writes it under the "NestedException" key and the serialization constructor reads it back under
 * the same key.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace CrtImplementationDetails
{
    /// <summary>
    /// Represents a failed attempt to load a C++/CLI module.
    /// </summary>
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        /// <summary>
        /// Used as the message of every exception built by ThrowNestedModuleLoadException in
        /// Module1.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";
        
        /// <summary>
        /// Lets deserialization rebuild the exception; the derived type's serialization constructor
        /// chains to this one.
        /// </summary>
        protected ModuleLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public ModuleLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ModuleLoadException(string message)
            : base(message)
        {
        }
    }
    
    /// <summary>
    /// Represents a nested exception that occurs while handling the failure to load
    /// a <see cref="ModuleLoadException" />.
    /// </summary>
    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// Placeholders: {0} is the runtime type, {1} the message, {2} the primary (inner)
        /// exception text and {3} the nested exception text.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        private Exception nestedException;

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData, because GetValue throws when
            // the entry is missing.
            NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }

        public Exception NestedException
        {
            get { return nestedException; }
            set { nestedException = value; }
        }

        public override string ToString()
        {
            string nestedString, innerString;

            // A missing inner or nested exception prints as an empty section. With neither set,
            // the output is the header line and the four marker lines with blank text between
            // them.
            if (InnerException != null)
                innerString = InnerException.ToString();
            else
                innerString = string.Empty;

            if (NestedException != null)
                nestedString = NestedException.ToString();
            else
                nestedString = string.Empty;

            return string.Format(formatString, GetType(), Message ?? string.Empty, innerString ?? string.Empty, nestedString ?? string.Empty);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Base data is written first and the nested exception after it, so the serialization
            // constructor can restore both.
            base.GetObjectData(info, context);
            info.AddValue("NestedException", nestedException, typeof(Exception));
        }
    }
}
