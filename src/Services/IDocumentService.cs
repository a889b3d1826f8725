/*
 * Contract that returns a document file for a product type.
 */
using DocumentCreation.Dto;
using System.Threading.Tasks;

namespace Basket.Services
{
    public interface IDocumentService
    {
        Task<DocumentDto> GetDocument(string productType);
    }
}
