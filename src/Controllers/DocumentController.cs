/*
 * Abstract base that serves a PDF chosen by product type: the route segment goes to
 * IDocumentService, and the returned bytes are sent as an application/pdf download under the
 * service's file name.
 */
using System;
using System.Threading.Tasks;
using Basket.Services;
using Microsoft.AspNetCore.Mvc;

namespace Basket.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public abstract class DocumentController : ControllerBase
    {
        protected readonly IDocumentService DocumentService;

        protected DocumentController(IDocumentService documentService)
        {
            DocumentService = documentService;
        }

        [HttpGet("{productType}")]
        public async Task<IActionResult> Get(string productType)
        {
            var document = await DocumentService.GetDocument(productType);

            return File(document.File, "application/pdf", document.FileName);
        }
    }
}
