/*
 * Carries an ErrorCodeType beside the usual message and inner exception.
 */
using System;

namespace RenmeRa.Exceptions {
    public class CaltadexServerException : Exception {
        public enum ErrorCodeType {
            Unknown = 0,
            LogActivityFail = 1
        }

        /// <summary>
        /// Only the constructors set the code.
        /// </summary>
        public ErrorCodeType ErrorCode { get; private set; }

        public CaltadexServerException(ErrorCodeType errorCode) {
            ErrorCode = errorCode;
        }

        public CaltadexServerException(ErrorCodeType errorCode, string message)
            : base(message) {
            ErrorCode = errorCode;
        }

        public CaltadexServerException(ErrorCodeType errorCode, string message, Exception innerException)
            : base(message, innerException) {
            ErrorCode = errorCode;
        }

        public override string ToString() {
            // Puts the code name in front of the base text, so logs show which failure occurred.
            return string.Format("CaltadexServerException (ErrorCode = {0}): {1}", ErrorCode, base.ToString());
        }
    }
}
