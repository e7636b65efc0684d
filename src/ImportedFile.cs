/*
 * Holds an imported file's name, raw bytes and description, set in the constructor and read-only
 * outside the class.
 */
using Xamarin.Forms;

namespace VELVONIA
{
    public class ImportedFile
    {
        public string FileName { get; private set; }
        public byte[] Content { get; private set; }
        public string Description { get; private set; }

        /// <summary>
        /// Stores the arguments unchecked; the caller's byte array reference is kept, not copied.
        /// </summary>
        public ImportedFile(string fileName, byte[] content, string desc)
        {
            FileName = fileName;
            Content = content;
            Description = desc;
        }
    }
}
