/*
 * Stores each region's ROI and mask images as BMP files in a fixed folder under the
 * service-provided root, named by the region's ID, and reads them back. SaveImages writes
 * whichever of RoiImage and Mask is non-null through the image storage service. LoadImages fills
 * only images that are still null, so images already in memory take precedence over files on disk.
 * Stored files are read through uniquely named copies in a temp folder, and each load deletes
 * copies there that are older than two seconds.
 */
using System.IO;
using System.Linq;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Core;

namespace DALMELIO.Algorithm.Wrapper.Tool.Color.ColorExtract
{
    public class ColorExtractImageManager
    {
        /// <summary>
        /// Appended to the region ID to form the file name, so ID r1 gives r1_RoiImage.bmp;
        /// LoadImages and SaveImages both build names this way, so changing the suffix hides files
        /// saved under the old one.
        /// </summary>
        public const string RoiImageSuffix = "_RoiImage.bmp";

        public const string MaskImageSuffix = "_MaskImage.bmp";

        /// <summary>
        /// Relative path combined with the root folder; it is a mutable static, so changing it
        /// moves every later save and load.
        /// </summary>
        public static string SaveDirectory = "Algorithm/ColorPicker";

        /// <summary>
        /// Creates the folder on first use, so callers can list or write into it without checking
        /// first.
        /// </summary>
        private static DirectoryInfo GetSaveDirectory()
        {
            string saveDirectory = Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, SaveDirectory);
            if (!Directory.Exists(saveDirectory))
            {
                return Directory.CreateDirectory(saveDirectory);
            }
            return new DirectoryInfo(saveDirectory);
        }

        public static void LoadImages(ColorExtractRegionParameter item)
        {
            IImageService imageService = ServiceManager.Instance.GetService<IImageService>();
            DirectoryInfo directoryInfo = GetSaveDirectory();
            // Fixed subfolder of the user's temp path, shared by all calls to this method.
            string tempPath = Path.Combine(Path.GetTempPath(), "ColorPickerTemporary");
            DirectoryInfo dir = null;

            if (Directory.Exists(tempPath))
            {
                dir = new DirectoryInfo(tempPath);
            }
            else
            {
                dir = Directory.CreateDirectory(tempPath);
            }

            if (dir != null)
            {
                string roiImageName = item.ID + RoiImageSuffix;
                // A fresh GUID in each temp name means every load copies to a new file, so a copy
                // still open from an earlier load is not overwritten; ID r1 gives
                // r1_<guid>_RoiImage.bmp.
                string roiImageTempName = $"{item.ID}_{System.Guid.NewGuid()}{RoiImageSuffix}";

                string maskImageName = item.ID + MaskImageSuffix;
                string maskImageTempName = $"{item.ID}_{System.Guid.NewGuid()}{MaskImageSuffix}";

                FileInfo[] fileInfos = directoryInfo.GetFiles();
                if (item.RoiImage == null)
                {
                    FileInfo roiFileInfo = fileInfos.FirstOrDefault(f => f.Name == roiImageName);
                    if (roiFileInfo != null)
                    {
                        string newRoiPath = Path.Combine(dir.FullName, roiImageTempName);
                        File.Copy(roiFileInfo.FullName, newRoiPath, true);

                        if (File.Exists(newRoiPath))
                        {
                            // Loads from the temp copy, so this call never opens the stored file
                            // itself.
                            item.RoiImage = imageService.BitmapToVPImage(imageService.LoadBitmapFromFile(newRoiPath, true));
                        }

                        foreach (FileInfo temp in dir.GetFiles("*.bmp"))
                        {
                            // Only copies older than two seconds are removed, which spares the one
                            // just loaded; a failed delete, for example on a file still in use, is
                            // ignored and tried again on a later load.
                            if ((System.DateTime.Now - temp.CreationTime).TotalSeconds > 2)
                            {
                                try
                                {
                                    temp.Delete();
                                }
                                catch
                                {

                                }
                            }
                        }
                    }
                }
                if (item.Mask == null)
                {
                    FileInfo maskFileInfo = fileInfos.FirstOrDefault(f => f.Name == maskImageName);
                    if (maskFileInfo != null)
                    {
                        string newMaskPath = Path.Combine(dir.FullName, maskImageTempName);
                        System.IO.File.Copy(maskFileInfo.FullName, newMaskPath, true);

                        if (File.Exists(newMaskPath))
                        {
                            item.Mask = imageService.BitmapToVPImage(imageService.LoadBitmapFromFile(newMaskPath, true));
                        }
                    }
                }

                // Runs after both images are handled, so the sweep also happens when only the mask
                // was loaded or no file matched.
                foreach (FileInfo temp in dir.GetFiles("*.bmp"))
                {
                    if ((System.DateTime.Now - temp.CreationTime).TotalSeconds > 2)
                    {
                        try
                        {
                            temp.Delete();
                        }
                        catch
                        {

                        }
                    }
                }
            }
        }

        public static void SaveImages(ColorExtractRegionParameter item)
        {
            DirectoryInfo directoryInfo = GetSaveDirectory();
            string roiImageName = item.ID + RoiImageSuffix;
            string maskImageName = item.ID + MaskImageSuffix;
            IImageStorageService imageStorageService = ServiceManager.Instance.GetService<IImageStorageService>();
            IImageService imageService = ServiceManager.Instance.GetService<IImageService>();

            // Only non-null images are written; a null image leaves any earlier file for that ID
            // on disk, and LoadImages will still pick it up.
            if (item.RoiImage != null)
            {
                var imageInfo = new ImageInfo
                {
                    Bitmap = imageService.VPImageToBitmap(item.RoiImage),
                    FilePath = Path.Combine(directoryInfo.FullName, roiImageName),
                    ImageFormat = ImageFormat.BMP,
                    CompressionRatio = 100
                };
                imageStorageService.Save(imageInfo, true, false);
            }

            if (item.Mask != null)
            {
                var imageInfo = new ImageInfo
                {
                    Bitmap = imageService.VPImageToBitmap(item.Mask),
                    FilePath = Path.Combine(directoryInfo.FullName, maskImageName),
                    ImageFormat = ImageFormat.BMP,
                    CompressionRatio = 100
                };
                imageStorageService.Save(imageInfo, true, false);
            }
        }
    }
}
