/*
 * File names of the two product PDFs DocumentService reads from Resources.
 */
namespace Basket.Services
{
    public class DocumentFileNames
    {
        public const string Iso45 = "RC2 Schreiben iso45 20210225.pdf";
        public const string Iso70 = "RC2 Schreiben iso70 20201130.pdf";
    }
}
