/*
 * Returns a product PDF for the Iso45 or Iso70 product type, read from the Resources folder beside
 * the executing assembly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using DocumentCreation.Dto;

namespace Basket.Services
{
    public class DocumentService : IDocumentService
    {
        public async Task<DocumentDto> GetDocument(string productType)
        {
            // Both cases ignore case, so iso45 and ISO45 both match; a null type matches no string
            // pattern and, like any other value, raises UnprocessableEntityException.
            switch (productType)
            {
                case string _ when productType.Equals("Iso45".ToLower(), StringComparison.InvariantCultureIgnoreCase):
                    return new DocumentDto
                    {
                        File = await ReadFile(DocumentFileNames.Iso45),
                        FileName = DocumentFileNames.Iso45
                    };
                case string _ when productType.Equals("Iso70".ToLower(), StringComparison.CurrentCultureIgnoreCase):
                    return new DocumentDto
                    {
                        File = await ReadFile(DocumentFileNames.Iso70),
                        FileName = DocumentFileNames.Iso70
                    };
                default:
                    throw new Exceptions.UnprocessableEntityException("Incorrect product type.");
            }
        }

        private static async Task<byte[]> ReadFile(string documentName)
        {
            // The same name is returned as FileName, so the file must exist under exactly that
            // name.
            return await File.ReadAllBytesAsync(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Resources", documentName));
        }
    }
}
