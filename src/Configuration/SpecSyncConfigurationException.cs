using System;

namespace SpecSync.Configuration
{
    /// <summary>
    /// Exception thrown when there are configuration-related errors in SpecSync.
    /// </summary>
    public class SpecSyncConfigurationException : Exception
    {
        /// <summary>
        /// Gets the error code for the configuration exception.
        /// </summary>
        public ConfigErrorCode ErrorCode { get; }

        /// <summary>
        /// Initializes a new instance of the SpecSyncConfigurationException class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="message">The error message.</param>
        public SpecSyncConfigurationException(ConfigErrorCode errorCode, string message) 
            : base(message)
        {
            // This form passes no inner exception, so InnerException stays null. Callers wrapping
            // a caught error should use the three-argument overload to keep the cause.
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the SpecSyncConfigurationException class.
        /// </summary>
        /// <param name="errorCode">The error code.</param>
        /// <param name="message">The error message.</param>
        /// <param name="innerException">The inner exception.</param>
        public SpecSyncConfigurationException(ConfigErrorCode errorCode, string message, Exception innerException) 
            : base(message, innerException)
        {
            // Both message-only constructors chain into this one with GeneralConfigurationError,
            // so ErrorCode is set on every path. The one-argument form passes a null inner
            // exception. ErrorCode is get-only, so it cannot change after construction.
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Initializes a new instance of the SpecSyncConfigurationException class.
        /// </summary>
        /// <param name="message">The error message.</param>
        public SpecSyncConfigurationException(string message) 
            : this(message, default(Exception))
        {
        }

        /// <summary>
        /// Initializes a new instance of the SpecSyncConfigurationException class.
        /// </summary>
        /// <param name="message">The error message.</param>
        /// <param name="innerException">The inner exception.</param>
        public SpecSyncConfigurationException(string message, Exception innerException) 
            : this(ConfigErrorCode.GeneralConfigurationError, message, innerException)
        {
        }
    }
}
