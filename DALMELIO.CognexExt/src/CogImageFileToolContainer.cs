/*
 * Saves one VisionPro image to a file through a single CogImageFileTool that the container owns.
 * Save opens the tool's operator for writing at the path, sets JPEG quality when the chosen
 * provider is JPEG, appends the image, and always closes the file. Calls are serialized by locking
 * the tool. After Dispose, Tool is null and Save does nothing.
 */
using Cognex.VisionPro.ImageFile;
using System;
using System.Linq;
using DALMELIO.Core;

namespace DALMELIO.CognexExt
{
    internal class CogImageFileToolContainer : ICogImageFileToolContainer, IDisposable
    {
        public object Tool { get; private set; } = new CogImageFileTool();

        /// <summary>
        /// Returns silently without writing when the tool has been disposed or when image.Control
        /// is not a VisionPro ICogImage.
        /// </summary>
        public void Save(IICogImage image, string path, int compressionRatio)
        {
            if (Tool is CogImageFileTool imageFileTool)
            {
                if (image.Control is Cognex.VisionPro.ICogImage cogImage)
                {
                    // Two threads sharing this container would otherwise interleave Open, Append
                    // and Close on the same operator.
                    lock (imageFileTool)
                    {
                        imageFileTool.Operator.Open(path, CogImageFileModeConstants.Write);
                        try
                        {
                            // The provider is known only after Open, so quality is set here; other
                            // formats ignore compressionRatio.
                            if (imageFileTool.Operator.Provider is CogImageFileJPEG imageFileJPEG)
                            {
                                imageFileJPEG.Quality = compressionRatio;
                            }
                            imageFileTool.Operator.Append(cogImage);
                        }
                        finally
                        {
                            imageFileTool.Operator.Close();
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            if (Tool is CogImageFileTool imageFileTool)
            {
                imageFileTool.Dispose();
                // Clearing Tool makes a second Dispose, and any later Save, skip their work.
                Tool = null;
            }
        }
    }
}
