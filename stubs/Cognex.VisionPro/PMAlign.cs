// Stand-in for the outside vision library (Cognex.VisionPro.PMAlign): pattern-match results
// holding their poses, written from their callers.
using System;
using System.Collections.Generic;

namespace Cognex.VisionPro.PMAlign
{
    [Serializable]
    public class CogPMAlignResult
    {
        private readonly CogTransform2DLinear _pose;

        public CogPMAlignResult(CogTransform2DLinear pose, double score)
        {
            _pose = pose;
            Score = score;
        }

        public double Score { get; }

        /// <summary>Where the pattern was found: its translation and rotation.</summary>
        public CogTransform2DLinear GetPose() => _pose;
    }

    [Serializable]
    public class CogPMAlignResults : ICloneable
    {
        private readonly List<CogPMAlignResult> _results = new List<CogPMAlignResult>();

        public CogPMAlignResults()
        {
        }

        public CogPMAlignResults(IEnumerable<CogPMAlignResult> results)
        {
            _results.AddRange(results);
        }

        public int Count => _results.Count;

        public CogPMAlignResult this[int index] => _results[index];

        public object Clone() => new CogPMAlignResults(_results);
    }
}
