/*
 * Signals that the request lacks a UserId header holding a Guid.
 */
using System;

namespace Basket.Exceptions
{
    public class UserIdHeaderMissingException : Exception
    {
        public UserIdHeaderMissingException() : base("Header UserId is missing or is not a Guid.")
        {
        }
    }
}
