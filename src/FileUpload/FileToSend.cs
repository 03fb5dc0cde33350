/*
 * Pairs a file's bytes with its name for sending, and derives the size from the bytes.
 */
namespace midaRex.Pos.Synchronization.FileUpload
{
    public class FileToSend 
    {                                      
        public FileToSend(byte[] fileContent, string fileName)
        {
            FileContent = fileContent;
            FileName = fileName;
        }

        public byte[] FileContent { get; }
        public string FileName { get; }
        /// <summary>
        /// Recomputed on every read from the array length.
        /// </summary>
        public int SizeInBytes => FileContent.Length;
    }
}
