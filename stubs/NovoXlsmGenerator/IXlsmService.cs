// Stand-in for the NovoXlsmGenerator library, which is not to be had here.
using System.Collections.Generic;
using System.Threading.Tasks;
using NovoXlsmGenerator.DTO;

namespace NovoXlsmGenerator.Services
{
    public interface IXlsmService
    {
        Task<DoorListGeneratedXlms> GenerateDoorListXlsmAsync(IEnumerable<string> configurations, string reference);
    }
}
