// Stand-in for the DocumentCreation library, which is not to be had here: a generated document.
namespace DocumentCreation.Dto
{
    public class DocumentDto
    {
        public byte[] File { get; set; }
        public string FileName { get; set; }
    }
}
