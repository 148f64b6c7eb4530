/*
 * Immutable record pairing an image with its category, image ID, optional ROI and name, each
 * instance carrying its own new Guid.
 */
using System;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Algorithm.Wrapper.Tool.ELClassify
{
    public class TrainItem
    {
        public Core.IVPImage Image { get; }
        public int CategoryID { get; }
        public string ImageID { get; }
        public string CategoryName { get; }
        public VPGeometry ROI { get; }
        public Guid ID { get; private set; }

        public TrainItem(Core.IVPImage image, int categoryID, string imageID, VPGeometry roi, string categoryName = "NA")
        {
            Image = image;
            ImageID = imageID;
            CategoryID = categoryID;
            ROI = roi;
            CategoryName = categoryName;
            ID = Guid.NewGuid();
        }

        /// <summary>
        /// Keeps the same image reference and ImageID, copies the ROI through its Clone, and gets a
        /// new Guid.
        /// </summary>
        public TrainItem Clone(int newCategoryID, string newCategoryName = "NA")
        {
            return new TrainItem(Image, newCategoryID, ImageID, ROI?.Clone(), newCategoryName);
        }
    }
}
