// Stand-in for the NovoXlsmGenerator library, which is not to be had here: a generated door list.
namespace NovoXlsmGenerator.DTO
{
    public class DoorListGeneratedXlms
    {
        public byte[] File { get; set; }
        public string FileName { get; set; }
    }
}
