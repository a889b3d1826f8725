/*
 * Signals that the request lacks a CompanyId header that is a positive number, as the fixed
 * message states.
 */
using System;

namespace Basket.Exceptions
{
    public class CompanyIdHeaderMissingException : Exception
    {
        public CompanyIdHeaderMissingException() : base("Header CompanyId is missing or is not a positive number.")
        {
        }
    }
}
