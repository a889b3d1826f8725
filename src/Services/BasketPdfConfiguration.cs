namespace Basket.Services
{
    public class BasketPdfConfiguration
    {
        /// <summary>
        /// Put between the date and ".pdf" in the file name of a basket's PDF.
        /// </summary>
        public string PdfNameSuffix { get; set; }
    }
}
