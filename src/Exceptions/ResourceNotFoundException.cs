/*
 * Signals a missing entity; the constructors give a fixed message, one with a string id, or one
 * from a type name and int id, so 5 and "OfferItem" give "OfferItem 5 not found.".
 */
using System;

namespace Basket.Exceptions
{
    public class ResourceNotFoundException : Exception
    {
        public ResourceNotFoundException() : base("Resource not found.")
        {
        }

        public ResourceNotFoundException(string id) : base($"Resource {id} not found.")
        {
        }

        public ResourceNotFoundException(int id, string typeName) : base($"{typeName} {id} not found.")
        {
        }
    }
}
