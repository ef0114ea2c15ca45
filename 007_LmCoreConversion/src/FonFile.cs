using System.IO;

namespace LmVect.LogoConv
{
    /// <summary>
    /// A legacy font file (.fon) checked before it is converted.
    /// </summary>
    public class FonFile
    {
        readonly long _filesize;

        /// <summary>
        /// Reads the size of the file; a missing file throws, as VecFile does.
        /// </summary>
        public FonFile(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException();
            }

            this._filesize = new FileInfo(path).Length;
        }

        /// <summary>
        /// A font file with no data cannot be converted.
        /// </summary>
        public bool IsValidFile()
        {
            return this._filesize > 0;
        }
    }
}
