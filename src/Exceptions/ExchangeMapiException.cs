using System;

namespace RenmeRa.Exceptions
{
    /// <summary>
    /// Exception used to indicate a problem in the connection to an Exchange server
    /// </summary>
    internal class ExchangeMapiException : MapiException
    {
        /// <summary>
        /// Every constructor fixes ErrorCode to ExchangeNotConnectedException, so code that checks
        /// MapiException.ErrorCode also matches this type.
        /// </summary>
        public ExchangeMapiException() : base(ErrorCodeType.ExchangeNotConnectedException)
        {
        }

        public ExchangeMapiException(string message) : base(ErrorCodeType.ExchangeNotConnectedException, message)
        {
        }

        public ExchangeMapiException(string message, Exception innerException) : base(ErrorCodeType.ExchangeNotConnectedException, message, innerException)
        {
        }
    }
}
