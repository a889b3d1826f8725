/*
 * Signals that the id in the route and the id in the body differ.
 */
using System;

namespace Basket.Exceptions
{
    public class ConflictException : Exception
    {
        public ConflictException() : base("The id in the route and the id in the body differ.")
        {
        }
    }
}
