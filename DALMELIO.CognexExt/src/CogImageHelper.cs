/*
 * Copies VisionPro images and records so a consumer can hold its own instance. The copy keeps the
 * pixels or shares them, but it gets its own coordinate space tree and transform. CloneObject is
 * the entry point and passes the object through unchanged when the plugin's NeedCopyCogImage is
 * off or when the object is neither an image nor a record. CloneRecord walks a record tree and
 * calls CloneImage for each image it finds.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro3D;
using System.Collections.Generic;

namespace DALMELIO.CognexExt
{
    internal static class CogImageHelper
    {

        /// <summary>
        /// Only the image and record cases are copied; any other object is returned by reference,
        /// and so is the input when copying is disabled.
        /// </summary>
        public static object CloneObject(object obj, bool sharePixel = true)
        {
            if(!CognexPlugin.NeedCopyCogImage)
            {
                return obj;
            }
            if (obj is ICogImage cogImage)
            {
                return CloneImage(cogImage, sharePixel);
            }
            else if (obj is ICogRecord cogRecord)
            {
                return CloneRecord(cogRecord, sharePixel);
            }
            else
            {
                return obj;
            }
        }

        /// <summary>
        /// sharePixel true yields a new image object over the same pixel buffer, so writes to
        /// pixels show in both. False duplicates the buffer. Returns null for image types other
        /// than 8-bit grey, 24-bit planar colour, 16-bit grey and 16-bit range.
        /// </summary>
        public static ICogImage CloneImage(ICogImage image, bool sharePixel = true)
        {
            CogImageCopyModeConstants mode = sharePixel ? CogImageCopyModeConstants.SharePixels : CogImageCopyModeConstants.CopyPixels;
            if (image is CogImage8Grey cogImage8Grey)
            {
                var treeOrigin = cogImage8Grey.CoordinateSpaceTree;
                bool lockTaken = false;
                try
                {
                    // The source tree is held locked while the image is copied and its tree is
                    // rebuilt, so the copy sees one consistent tree and transform. lockTaken lets
                    // the finally release the lock only if it was acquired.
                    System.Threading.Monitor.Enter(treeOrigin, ref lockTaken);
                    CogImage8Grey cogImage365Grey = cogImage8Grey.CopyBase(mode) as CogImage8Grey;
                    // Giving the copy a new tree built from the source means later changes to one
                    // image's coordinate spaces do not reach the other.
                    cogImage365Grey.CoordinateSpaceTree = new CogCoordinateSpaceTree(cogImage8Grey.CoordinateSpaceTree);
                    // The pixel-from-root transform is copied too, so the copy does not hold a
                    // reference to the source's transform object.
                    cogImage365Grey.PixelFromRootTransform = (ICogTransform2D)cogImage8Grey.PixelFromRootTransform.CopyBase();
                    return cogImage365Grey;
                }
                finally
                {
                    if(lockTaken)
                    {
                        System.Threading.Monitor.Exit(treeOrigin);
                    }
                    
                }
            }
            else if (image is CogImage24PlanarColor cogImage365PlanarColor)
            {
                var treeOrigin = cogImage365PlanarColor.CoordinateSpaceTree;
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(treeOrigin, ref lockTaken);
                    CogImage24PlanarColor cogImage365Grey = cogImage365PlanarColor.CopyBase(mode) as CogImage24PlanarColor;
                    cogImage365Grey.CoordinateSpaceTree = new CogCoordinateSpaceTree(cogImage365PlanarColor.CoordinateSpaceTree);
                    cogImage365Grey.PixelFromRootTransform = (ICogTransform2D)cogImage365PlanarColor.PixelFromRootTransform.CopyBase();
                    return cogImage365Grey;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(treeOrigin);
                    }

                }
            }
            else if (image is CogImage16Grey cogImage16Grey)
            {
                var treeOrigin = cogImage16Grey.CoordinateSpaceTree;
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(treeOrigin, ref lockTaken);
                    CogImage16Grey cogImage365Grey = cogImage16Grey.CopyBase(mode) as CogImage16Grey;
                    cogImage365Grey.CoordinateSpaceTree = new CogCoordinateSpaceTree(cogImage16Grey.CoordinateSpaceTree);
                    cogImage365Grey.PixelFromRootTransform = (ICogTransform2D)cogImage16Grey.PixelFromRootTransform.CopyBase();
                    return cogImage365Grey;
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(treeOrigin);
                    }

                }
            }
            else if (image is CogImage16Range cogImage16Range)
            {
                var treeOrigin = cogImage16Range.CoordinateSpaceTree;
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(treeOrigin, ref lockTaken);
                    // Range images carry a 3D tree as well. It is locked inside the 2D tree lock,
                    // so any code that takes both locks must take them in this order.
                    lock (cogImage16Range.CoordinateSpaceTree3D)
                    {
                        CogImage16Range cogImage365Grey = cogImage16Range.CopyBase(mode) as CogImage16Range;
                        cogImage365Grey.CoordinateSpaceTree = new CogCoordinateSpaceTree(cogImage16Range.CoordinateSpaceTree);
                        // For range images only the 3D pixel-from-root transform is copied; the 2D
                        // transform is left as CopyBase produced it.
                        cogImage365Grey.CoordinateSpaceTree3D = new Cog3DCoordinateSpaceTree(cogImage16Range.CoordinateSpaceTree3D);
                        cogImage365Grey.PixelFromRootTransform3D = (ICog3DTransform)cogImage16Range.PixelFromRootTransform3D.CopyBase();
                        return cogImage365Grey;
                    }
                    
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(treeOrigin);
                    }

                }
            }
            return null;
        }

        /// <summary>
        /// Builds a new record tree with the same key, type, usage, mutability and annotation. Only
        /// image content is cloned; other content objects and the annotation are shared with the
        /// source. Sub-records are cloned recursively, so a record with two sub-records, one of
        /// which has its own child, produces four new CogRecord instances.
        /// </summary>
        public static ICogRecord CloneRecord(ICogRecord record, bool sharePixel = true)
        {
            var newContent = record.Content;
            if(newContent is ICogImage cogImage)
            {
                // An image of an unsupported type clones to null, so that record ends up with null
                // content.
                newContent = CloneImage(cogImage, sharePixel);
            }
            CogRecord copyRecord = new CogRecord(record.RecordKey, record.ContentType, record.RecordUsage, record.ContentMutable,
                newContent, record.Annotation);
            // The count is read through ICollection, and the indexer visits the children in their
            // original order.
            for (int i = 0; i < ((System.Collections.ICollection)record.SubRecords).Count; i++)
            {
                copyRecord.SubRecords.Add(CloneRecord(record.SubRecords[i], sharePixel));
            }
            return copyRecord;
        }
    }
}
