/*
 * Wraps a CogImageFileCDB image database so a caller can open a file for reading, read images and
 * their stored comments by index, and close it. Each read goes through the wrapper's own
 * null-conditional calls.
 */
using Cognex.VisionPro.ImageFile;
using DALMELIO.Core;

namespace DALMELIO.CognexExt
{
    internal class CDB : ICDB
    {
        private CogImageFileCDB _cdb;

        public bool IsClosed => _cdb.OpenMode == CogImageFileModeConstants.Closed;

        public int Count => _cdb?.Count ?? 0;

        public string FileName => _cdb?.FileName;

        public CDB()
        {
            _cdb = new CogImageFileCDB();
        }

        public void OpenForRead(string path)
        {
            _cdb?.Open(path, CogImageFileModeConstants.Read);
        }

        public string ReadComment(int index)
        {
            return _cdb?.ReadComment(index);
        }

        public IICogImage ReadImage(int index)
        {
            var image = _cdb?[index];
            // A non-null image comes back wrapped with its index, the comment read at the same
            // index and the database file name. A null entry gives null rather than an empty
            // container.
            return image != null ? new ICogImageContainer(image) { IdbIndex = index, Comment = ReadComment(index), FilePath = FileName } : null;
        }

        public void Close()
        {
            _cdb?.Close();
        }
    }
}
