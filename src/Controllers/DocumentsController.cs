/*
 * Serves the base document controller's actions with the injected document service, adding nothing
 * of its own.
 */
using Basket.Services;

namespace Basket.Controllers
{
    public class DocumentsController : DocumentController
    {
        public DocumentsController(IDocumentService documentService) : base(documentService)
        {
        }
    }
}
