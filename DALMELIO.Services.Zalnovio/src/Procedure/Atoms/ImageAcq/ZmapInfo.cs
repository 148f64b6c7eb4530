/*
 * Writes a captured 3D image to the file named by FilePath, picking the writer from the lowercased
 * extension. DoSave copies the image's data, size and resolutions into the matching format object
 * and calls its normal save or, when isSpeed is true, its fast save. Every fast writer except the
 * TIFF one runs on a thread-pool task, yet the caller still blocks until it finishes.
 */
using System;
using System.Threading.Tasks;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Device.Camera3D;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    public class ZmapInfo : IStorageContext, IDisposable, IStorageContextEx
    {
        /// <inheritdoc />
        public string FilePath { get; set; }

        /// <inheritdoc />
        public IImage3DData Image3DData { get; set; }

        public long Size { get; set; }
        /// <inheritdoc />
        public void Dispose()
        {
          
        }

        public IAtom Atom { get; set; }

        public bool IsAsync { get; set; }


        public void DoSave(bool isSpeed)
        {
            var image = Image3DData;

            // GetExtension keeps the dot, and lowercasing lets .TIFF or .Zmap match; a null path,
            // a path without an extension, or any other suffix falls to default and nothing is
            // written.
            var ex = System.IO.Path.GetExtension(FilePath)?.ToLower();

            switch (ex)
            {
                case ".tiff" : {
                    // TIFF output carries data, size and the three resolutions but not the
                    // intensity the map formats include; the TiffData is disposed once saving
                    // returns.
                    var tiffData = new TiffData
                    {
                        Data = Image3DData.Data,
                        Width = Image3DData.Width,
                        Height = Image3DData.Height,
                        XResolution = image.XResolution,
                        YResolution = image.YResolution,
                        ZResolution = image.ZResolution
                    };
                    if (!isSpeed)
                        tiffData.SaveToFile(FilePath);
                    else
                        tiffData.SaveToFileSpeed(FilePath);
                    tiffData.Dispose();
                }
                    break;
                case ".zmap": {
                    var zmap = new ZMapData()
                    {
                        Data = image.Data,
                        DataWidth = image.Width,
                        DataHeight = image.Height,
                        XResolution = image.XResolution,
                        YResolution = image.YResolution,
                        ZResolution = image.ZResolution,
                        Intensity = image.Intensity,
                    };
                    // Task.Run with GetAwaiter().GetResult() keeps the call synchronous, and an
                    // exception from SaveSpeed reaches the caller unwrapped rather than as an
                    // AggregateException.
                    if (!isSpeed)
                        zmap.Save(FilePath, ZMapDataSaveMode.All);
                    else
                        Task.Run(() => zmap.SaveSpeed(FilePath, ZMapDataSaveMode.All)).GetAwaiter().GetResult();
                }
                    break;
                case ".dczmap": {
                    var zmap = new DCZMapData()
                    {
                        Data = image.Data,
                        DataWidth = image.Width,
                        DataHeight = image.Height,
                        XResolution = image.XResolution,
                        YResolution = image.YResolution,
                        ZResolution = image.ZResolution,
                        Intensity = image.Intensity,

                    };
                    // Same fields and save mode as the .zmap case, written through DCZMapData
                    // instead.
                    if(!isSpeed)
                     zmap.Save(this.FilePath, ZMapDataSaveMode.All);
                    else
                        Task.Run(() => zmap.SaveSpeed(this.FilePath, ZMapDataSaveMode.All)).GetAwaiter().GetResult();

                }
                    break;
                case ".dcpcd":
                case ".pcd":
                case ".csv":
                case ".txt":
                {
                    if (!isSpeed)
                    {
                        // The normal writer reports failure through its return value and message,
                        // and that becomes an exception with the message translated. Only the fast
                        // writer is waited on.
                        if (!ELLEVEL3DHelper.SavePCD(image, this.FilePath, out string msg))
                        {
                            throw new Exception(TranslateHelper.Translate(msg));
                        }
                    }
                    else
                    {
                        Task.Run(() => Image3DHelper.SavePCDSpeed(this.FilePath, image)).GetAwaiter().GetResult();
                    }

                    break;
                }
                default:
                    break;
            }
        }
    }
}
