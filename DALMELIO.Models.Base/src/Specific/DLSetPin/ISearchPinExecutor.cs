using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific.DLSetPin
{
    /// <summary>
    /// Finds the pins of a connector in an image with the vision tool chosen per pin, and edits
    /// the per-pin search parameters, which it alone knows how to create and store.
    /// </summary>
    public interface ISearchPinExecutor : IDisposable
    {
        IMergedConnectorData Search(IImage inputImage, VPRectAffine roi);

        void RunPins(IList<PinParameter> pins);

        void OnAtomRan();

        bool LoadModel();

        object GetResultRecord();

        IVPRecord CreateVPResultRecord();

        /// <summary>
        /// Creates the parameter object of a method; setting is its stored text, empty for a new
        /// one.
        /// </summary>
        object CreatePinParameter(SearchPinMethod method, string setting);

        object GetPinParameter(SearchPinMethod methodMode);

        string SerializePinParameter(SearchPinMethod methodMode, object parameter);

        void SetPinSearchParameter(SearchPinMethod methodMode, object parameter);

        void EditPinParameter(SearchPinMethod method, object parameterVM);

        void EditPinROI(object parameterVM);

        void UpdateParameterToOtherPin(object rowCollectionVM, object currentPinVM);

        void ShowAdvanceSetting();

        XElement Serialize();

        void Deserialize(XElement ele);
    }

    /// <summary>
    /// Locates the connector by pattern matching and gives the space the pins are measured in.
    /// </summary>
    public interface IPMAlignExecutor : IDisposable
    {
        string OutputSpaceName { get; }

        /// <summary>
        /// null before the first match, then whether the last match succeeded.
        /// </summary>
        bool? RunResult { get; }

        IImage Match(IImage image);

        void UpdateInputImage(IImage image);

        void ShowAdvanceSetting(IImage image);

        XElement Serialize();

        void Deserialize(XElement ele);
    }

    /// <summary>
    /// Calibrates the input image before the pins are searched.
    /// </summary>
    public interface ICalibrationExecutor : IDisposable
    {
        IImage CalibratedImage { get; }

        string CalibrationSpaceName { get; }

        bool Calibrate(IImage image, out string errMessage);

        bool LoadCalibrationFile(string calibrationFileName);

        void ShowAdvanceSetting();

        XElement Serialize();

        void Deserialize(XElement ele);
    }

    /// <summary>
    /// The vision tool a pin is searched with.
    /// </summary>
    public enum SearchPinMethod
    {
        Blob,
        PMAlign,
        SearchMax,
        ToolBlock,
    }
}
