/*
 * Processing state for basket item modifiers; TubularFrameDoorModifier counts Id downward to
 * number new details.
 */
namespace Basket.PostProcessing
{
    public class ModifierProcessingContext
    {
        public int Id { get; set; }
    }
}
