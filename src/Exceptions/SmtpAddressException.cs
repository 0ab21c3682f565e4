/*
 * Declares an exception type whose three constructors pass any message and inner exception
 * unchanged to the base Exception.
 */
using System;

namespace RenmeRa.Exceptions
{
    public class SmtpAddressException : Exception
    {
        public SmtpAddressException()
        {
        }

        public SmtpAddressException(string message) : base(message)
        {
        }

        /// <summary>
        /// The causing exception is kept as InnerException, so its stack trace stays reachable.
        /// </summary>
        public SmtpAddressException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
