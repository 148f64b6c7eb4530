// Stand-in for the outside vision library (Cognex.VisionPro.Blob): the blob tool, its run
// parameters, results and edit control, written from their callers. Segmenting an image into blobs
// is the library's engine: a run finds no blob, so the results are always empty.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;

namespace Cognex.VisionPro.Blob
{
    [Serializable]
    public class CogBlobResult
    {
        public CogBlobResult(double centerOfMassX, double centerOfMassY, double angle)
        {
            CenterOfMassX = centerOfMassX;
            CenterOfMassY = centerOfMassY;
            Angle = angle;
        }

        public double CenterOfMassX { get; }
        public double CenterOfMassY { get; }
        public double Angle { get; }

        /// <summary>The blob's bounding box about the given axes: centred on its centre of mass, turned by its angle for the principal axes.</summary>
        public CogRectangleAffine GetBoundingBox(CogBlobAxisConstants axis)
        {
            var box = new CogRectangleAffine();
            box.SetCenterLengthsRotationSkew(CenterOfMassX, CenterOfMassY, 0, 0, axis == CogBlobAxisConstants.Pixel ? 0 : Angle, 0);
            return box;
        }

        /// <summary>The graphics the flags ask for; a blob found by this stand-in has no pixels, so only its box is drawn.</summary>
        public ICogGraphic CreateResultGraphics(CogBlobResultGraphicConstants graphics)
        {
            return GetBoundingBox(CogBlobAxisConstants.Principal);
        }
    }

    [Serializable]
    public class CogBlobResultCollection : List<CogBlobResult>
    {
    }

    [Serializable]
    public class CogBlobResults : ICloneable
    {
        private CogBlobResultCollection _blobs = new CogBlobResultCollection();

        public CogBlobResults()
        {
        }

        public CogBlobResults(IEnumerable<CogBlobResult> blobs)
        {
            _blobs.AddRange(blobs);
        }

        public CogBlobResultCollection GetBlobs() => _blobs;

        public object Clone() => new CogBlobResults(_blobs);
    }
}

namespace Cognex.VisionPro.Blob
{
    public enum CogBlobAxisConstants
    {
        Pixel,
        Principal,
        PrincipalMajor
    }

    public enum CogBlobMeasureConstants
    {
        Area,
        NumPixels,
        CenterOfMassX,
        CenterOfMassY,
        ExtremeMinX,
        ExtremeMaxX,
        ExtremeMinY,
        ExtremeMaxY
    }

    [Flags]
    public enum CogBlobResultGraphicConstants
    {
        None = 0,
        Boundary = 0x1,
        CenterOfMass = 0x2,
        BlobBoundingBoxAligned = 0x4,
        BlobBoundingBoxXYOriented = 0x8,
        BlobBoundingBoxScaleDimension = 0x10,
        BlobBoundingBoxScaleOrigin = 0x20,
        Pixel = 0x40
    }

    [Flags]
    public enum CogBlobLastRunRecordConstants
    {
        None = 0,
        InputImage = 0x1,
        BlobBoundingBoxXYOriented = 0x10,
        BlobBoundingBoxScaleOrigin = 0x20,
        BlobBoundingBoxScaleDimension = 0x40,
        BlobBoundingBoxAligned = 0x1000,
        BlobPixels = 0x2000
    }

    /// <summary>A measure computed for every blob at run time.</summary>
    [Serializable]
    public class CogBlobMeasure
    {
        public CogBlobMeasureConstants Measure { get; set; }
    }

    [Serializable]
    public class CogBlobMeasureCollection : List<CogBlobMeasure>
    {
    }

    /// <summary>Parameters of blob segmentation.</summary>
    [Serializable]
    public class CogBlob
    {
        public CogBlobMeasureCollection RunTimeMeasures { get; } = new CogBlobMeasureCollection();
        public int MinPixels { get; set; } = 10;
    }

    /// <summary>Segments InputImage (inside Region, or all of it) into blobs; it finds none.</summary>
    [Serializable]
    public class CogBlobTool : CogToolBase
    {
        public CogBlobTool() { }
        protected CogBlobTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public ICogRegion Region { get; set; }
        public CogBlob RunParams { get; set; } = new CogBlob();
        public CogBlobResults Results { get; private set; }
        public CogBlobLastRunRecordConstants LastRunRecordEnable { get; set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            Results = null;
            if (InputImage == null) throw new CogOperatorNoInputImageException();
            Results = new CogBlobResults();
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>Edit control of a blob tool.</summary>
    [ToolboxItem(true)]
    public class CogBlobEditV2 : CogToolEditControlBaseV2
    {
        public CogBlobEditV2() : base(true) { }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CogBlobTool Subject
        {
            get { return GetSubject() as CogBlobTool; }
            set { SetSubject(value); }
        }
    }
}
