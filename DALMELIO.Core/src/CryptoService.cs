/*
 * Wraps streams in AES cipher streams. Encrypt returns a write-mode stream that encrypts whatever
 * is written to it into the given stream. Decrypt returns a read-mode stream that decrypts
 * whatever is read from the given stream. Both use the same key and IV fields and zero padding, so
 * decrypted data keeps the trailing zero bytes that filled its last 16-byte block.
 */
namespace DALMELIO.Core
{
    using System;
    using System.IO;
    using System.Security.Cryptography;

    public class CryptoService : ICryptoService
    {
        /// <summary>
        /// 32 bytes, so AES runs with a 256-bit key.
        /// </summary>
        private readonly byte[] _key;
        private readonly byte[] _seeds;

        public CryptoService()
        {
            _key = new byte[32];
            _seeds = new byte[16];
        }
        public Stream Encrypt(Stream stream)
        {
            IDisposable cryptoTransform = default;
            try
            {
                var provider = new AesCryptoServiceProvider()
                {
                    Padding = PaddingMode.Zeros,
                    Mode = CipherMode.ECB
                };

                // If this step fails, the catch disposes the transform and rethrows as
                // IOException, keeping only the original message.
                cryptoTransform = provider.CreateEncryptor(_key, _seeds);

                return new CryptoStream(stream, (ICryptoTransform)cryptoTransform, CryptoStreamMode.Write);
            }
            catch (Exception ex)
            {
                cryptoTransform?.Dispose();
                throw new IOException("Failed to Encrypt . ex:" + ex.Message);
            }
        }

        public Stream Decrypt(Stream stream)
        {

            IDisposable cryptoTransform = default;
            try
            {
                var provider = new AesCryptoServiceProvider()
                {
                    Padding = PaddingMode.Zeros,
                    Mode = CipherMode.ECB
                };
                cryptoTransform = provider.CreateDecryptor(_key, _seeds);

                return new CryptoStream(stream, (ICryptoTransform)cryptoTransform, CryptoStreamMode.Read);
            }
            catch (Exception ex)
            {
                cryptoTransform?.Dispose();
                throw new IOException("Failed to Decrypt . ex:" + ex.Message);
            }
        }
    }
}
