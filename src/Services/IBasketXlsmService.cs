/*
 * Contract that generates a door list spreadsheet for a basket.
 */
using NovoXlsmGenerator.DTO;
using System;
using System.Threading.Tasks;

namespace Basket.Services
{
    public interface IBasketXlsmService
    {
        Task<DoorListGeneratedXlms> GenerateDoorList(Guid id);
    }
}
