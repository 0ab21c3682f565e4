/*
 * Defines the base exception for MAPI failures. Each instance carries an ErrorCodeType. The
 * constructors that take a message prefix the caller's text with a fixed description of that code,
 * so new MapiException(ErrorCodeType.NetworkError, "timeout") has the message "Network Error:
 * timeout". Subclasses such as the Exchange connection exception pass their own code through these
 * constructors.
 */
using System;

namespace RenmeRa.Exceptions
{
    public class MapiException : Exception
    {
        public enum ErrorCodeType
        {
            RedemptionLibraryNotFound,
            SessionNotConnected,
            NoAccessibleStoreAvailable,
            NetworkError,
            ExchangeNotConnectedException,
            Unknown
        }
        
        /// <summary>
        /// Every constructor sets this once and ErrorCode exposes it, so handlers can branch on the
        /// kind of failure instead of parsing Message.
        /// </summary>
        private readonly ErrorCodeType _errorCode;

        /// <summary>
        /// Only the code is stored. No text is passed to the base class, so Message keeps the
        /// framework's default text.
        /// </summary>
        public MapiException(ErrorCodeType errorCode)
        {
            _errorCode = errorCode;
        }

        public MapiException(ErrorCodeType errorCode, string message)
            : base(ErrorCodeMessage(errorCode) + ": " + message)
        {
            _errorCode = errorCode;
        }

        public MapiException(ErrorCodeType errorCode, string message, Exception innerException)
            : base(ErrorCodeMessage(errorCode) + ": " + message, innerException)
        {
            _errorCode = errorCode;
        }

        public ErrorCodeType ErrorCode
        {
            get { return _errorCode; }
        }

        /// <summary>
        /// Unknown, and any value not listed below, falls to the default text.
        /// </summary>
        protected static string ErrorCodeMessage(ErrorCodeType errorCodeType)
        {
            switch (errorCodeType)
            {
                case ErrorCodeType.NetworkError:
                    return "Network Error";
                case ErrorCodeType.NoAccessibleStoreAvailable:
                    return "No Accessible Store Available";
                case ErrorCodeType.RedemptionLibraryNotFound:
                    return "Redemption Library Not Found";
                case ErrorCodeType.SessionNotConnected:
                    return "Cannot get a connected Outlook Session";
                case ErrorCodeType.ExchangeNotConnectedException:
                    return "Cannot connect to Exchange server";
                default:
                    return "Unknown MAPI Exception";
            }
        }
    }
}
