/*
 * Contract that generates a basket PDF for a given language.
 */
using DocumentCreation.Dto;
using System;
using System.Threading.Tasks;

namespace Basket.Services
{
    public interface IBasketPdfService
    {
        Task<DocumentDto> GeneratePdf(Guid id, string selectedLanguage);
    }
}
