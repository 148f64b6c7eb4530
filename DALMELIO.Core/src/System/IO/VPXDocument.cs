/*
 * Loads XML from files opened with VPFile.OpenRead, disposing the stream once loading finishes.
 * TryLoadXDocument first tries ResourceHelper.Read with the crypto flag and falls back to a plain
 * load if that fails. DocumentExtensions converts between XmlDocument and XDocument.
 */
using System.Xml.Linq;
using System.Xml;

namespace System.IO
{
    public static class VPXDocument
    {
        public static void LoadXmlDoc(this XmlDocument doc, string filePath)
        {
            using (var sr = VPFile.OpenRead(filePath))
            {
                doc.Load(sr);
            }
        }
        public static XDocument LoadXDocument(string filePath)
        {
            using (var sr = VPFile.OpenRead(filePath))
            {
                return XDocument.Load(sr);
            }
        }
        public static XElement LoadXElement(string filePath)
        {
            using (var sr = VPFile.OpenRead(filePath))
            {
                return XElement.Load(sr);
            }
        }
        /// <summary>
        /// Any exception returns null, which makes TryLoadXDocument fall back to a plain load.
        /// </summary>
        private static XDocument LoadCryptoXDocument(string filePath, Boolean crypto)
        {
            try
            {
                using (var sr = DALMELIO.Core.ResourceHelper.Read(filePath, crypto))
                {
                    var doc = new XmlDocument();
                    doc.Load(sr);
                    return doc.ToXDocument();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        public static XDocument TryLoadXDocument(string filePath, Boolean crypto)
        {
            // If both attempts fail, the exception from LoadXDocument reaches the caller.
            return LoadCryptoXDocument(filePath, crypto) ?? LoadXDocument(filePath);
        }
        public static XDocument TryLoadXDocument(string filePath)
        {
            return TryLoadXDocument(filePath, false);
        }
    }

    public static class DocumentExtensions
    {
        public static XmlDocument ToXmlDocument(this XDocument xDocument)
        {
            var xmlDocument = new XmlDocument();
            // The reader is disposed before the document is returned.
            using (var xmlReader = xDocument.CreateReader())
            {
                xmlDocument.Load(xmlReader);
            }
            return xmlDocument;
        }

        public static XDocument ToXDocument(this XmlDocument xmlDocument)
        {
            using (var nodeReader = new XmlNodeReader(xmlDocument))
            {
                // Positions the reader on the root element so the load starts there.
                nodeReader.MoveToContent();
                return XDocument.Load(nodeReader);
            }
        }
    }
}
