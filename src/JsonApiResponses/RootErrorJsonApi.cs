/*
 * Top-level error response object, nesting the error list under errors.
 */
namespace Basket.JsonApiResponses
{
    public class RootErrorJsonApi
    {
        public ErrorJsonApi errors { get; set; }
    }
}
