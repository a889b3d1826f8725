/*
 * Holds the entries of an error response under a lowercase data property.
 */
using System.Collections.Generic;
using Basket.Errors;

namespace Basket.JsonApiResponses
{
    public class ErrorJsonApi
    {
        public List<ErrorData> data { get; set; }
    }
}
