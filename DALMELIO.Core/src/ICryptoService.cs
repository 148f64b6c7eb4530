using System.IO;

namespace DALMELIO.Core
{
    /// <summary>
    /// Wraps a stream so that what is written is encrypted, or what is read is decrypted.
    /// </summary>
    public interface ICryptoService
    {
        Stream Encrypt(Stream stream);

        Stream Decrypt(Stream stream);
    }
}
