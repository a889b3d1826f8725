namespace Basket.Models.OpenCatalog
{
    /// <summary>
    /// A catalog cart, read from XML or built from a form post.
    /// </summary>
    public class Cart
    {
        public CartItem[] Items { get; set; }
    }
}
