/*
 * Carries a caller-supplied message for a request whose content cannot be processed.
 */
using System;

namespace Basket.Exceptions
{
    public class UnprocessableEntityException : Exception
    {
        public UnprocessableEntityException(string message) : base(message)
        {
        }
    }
}
