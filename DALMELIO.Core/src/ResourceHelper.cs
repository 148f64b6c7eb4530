using System.IO;

namespace DALMELIO.Core
{
    /// <summary>
    /// Opens resource files, decrypting those that are kept encrypted.
    /// </summary>
    public static class ResourceHelper
    {
        public static Stream Read(string filePath, bool crypto)
        {
            Stream stream = VPFile.OpenRead(filePath);
            return crypto ? new CryptoService().Decrypt(stream) : stream;
        }
    }
}
