/*
 * Converts images and records between the vision library's types and the application's own image,
 * bitmap and record types. It also creates tools, run parameters, graphics and containers, answers
 * type checks for images, records and ranges, and carries hand-eye calibration through
 * IHandEyeCalibrationService. Most inputs and outputs are the I-prefixed wrappers, while
 * ObjectToICogImage, ObjectToICogRecord and the ShallowCopy methods take plain Object.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific
{
    public interface ICogService : IHandEyeCalibrationService
    {
        List<IICogImage> LoadFromIDB(string fileName);
        IICogImage ImageDataToICogImage(IImageData imageData);
        IBitmap ICogImageToBitmap(IICogImage image);
        IICogImage BitmapToICogImage(IBitmap bitmap);
        IICogImage ObjectToICogImage(Object image);
        IICogRecord ObjectToICogRecord(Object record);

        IICogImage CreateICogImage(int width, int height, PixelFormat pixelFormat);
        IICogRecord DeserializeCogRecord(XElement xml);

        ICDB CreateCDB();
        IICogGraphic CreateConnectorROI(IICogGraphic oldGraphic, IPinData pinData);
        ICogBlob CreateCogBlob();
        ICogPMAlignRunParams CreateCogPMAlignRunParams();

        ICogSearchMaxRunParams CreateCogSearchMaxRunParams();
        /// <summary>
        /// Takes the names of a task manager and a task along with the action to run.
        /// </summary>
        void ExecuteInTask(string taskManagerName, string taskName, Action action);

        IReadOnlyList<Type> GetSaveImageCompatibleTypes();

        bool IsICogImage(Type type);

        bool IsICogRecord(Type type);

        bool IsICogRange(Type type);

        /// <summary>
        /// The vision library's 16-bit range image type, as an output type of the 3D atoms.
        /// </summary>
        Type GetCogImage16RangeType();
        Object ShallowCopyImage(Object image);

        Object ShallowCopyRecord(Object record);
        ICogImageFileToolContainer CreateCogImageFileToolContainer();
        ICogRecord2GDIContainer CreateCogRecord2GDIContainer();
        
        IICogImage VPImageToICogImage(IVPImage image);
        
        /// <summary>
        /// Builds a record from an image plus named result and ROI geometry lists; the other
        /// overload builds one from an IVPRecord.
        /// </summary>
        IICogRecord CreateCogRecord(string recordName, IVPImage vpImage, string resultRecordName, List<VPGeometry> resultGeometry, string roiRecordName, List<VPGeometry> roiGeometry);
        IICogRecord CreateCogRecord(IVPRecord record);

        void ResetICogImage(IICogImage image);

        IPackingImageInstance CreatePackingImageInstance();

        /// <summary>
        /// Opens the editor of the sub tool that a TCP or PLC request names.
        /// </summary>
        void ShowCogToolEditor(SubToolInfo subTool);
    }
}
