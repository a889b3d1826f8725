// Stand-in for the NovoXlsmGenerator library, which is not to be had here: writes the door list
// as a workbook with ClosedXML, a row per JSON configuration and a column per configured value.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClosedXML.Excel;
using NovoXlsmGenerator.DTO;
using Newtonsoft.Json.Linq;

namespace NovoXlsmGenerator.Services
{
    public class XlsmService : IXlsmService
    {
        public Task<DoorListGeneratedXlms> GenerateDoorListXlsmAsync(IEnumerable<string> configurations, string reference)
        {
            // Each value is named by its path in the configuration, e.g. "door.width".
            var rows = configurations
                .Select(configuration => JObject.Parse(configuration).Descendants().OfType<JValue>().ToDictionary(value => value.Path, value => value.ToString()))
                .ToList();
            var columns = rows.SelectMany(row => row.Keys).Distinct().ToList();

            using var workbook = new XLWorkbook();
            var sheet = workbook.AddWorksheet("Doors");
            for (var column = 0; column < columns.Count; column++)
            {
                sheet.Cell(1, column + 1).Value = columns[column];
                for (var row = 0; row < rows.Count; row++)
                {
                    sheet.Cell(row + 2, column + 1).Value = rows[row].GetValueOrDefault(columns[column]);
                }
            }

            using var stream = new MemoryStream();
            workbook.SaveAs(stream);
            return Task.FromResult(new DoorListGeneratedXlms { File = stream.ToArray(), FileName = reference + ".xlsx" });
        }
    }
}
