// Stand-in for the outside vision library (Cognex.VisionPro.Blob): blob results holding their
// blobs, written from their callers.
using System;
using System.Collections.Generic;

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
