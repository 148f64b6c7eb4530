/*
 * Finds the two extreme used points of a circle fit along one axis and returns them as a
 * FindCircleMinMaxPointToolResults. Execute first checks a license feature, then rejects null
 * results or results with no used points. It copies each used point, sorts the copies by X or by Y
 * as SortX chooses, and takes the first and last entries. Problems caught up front come back as a
 * non-empty Message, and success leaves Message empty. SortX is the only setting; Clone and the
 * copy constructor carry it over, and changing it raises SfSortX.
 */
using System;
using System.Collections.Generic;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using System.ComponentModel;
using Algorithm.License;

namespace ELLEVEL
{
    [Serializable]
    public class FindCircleMinMaxPoints : CogSerializableChangedEventBase, ICloneable
    {
        /// <summary>
        /// Feature number passed to the license service on every Execute; the run continues only
        /// when the returned value is 1.
        /// </summary>
        private int FeatureCode = 581;
        private LicenseService LicenseManager = LicenseService.Instance;

        public const long SfSortX = 0x2;

        protected const long SfNextSf = 0x4;   // Next should be 0x4

        private bool _SortX;

        public FindCircleMinMaxPoints()
        {
            _SortX = true;
        }

        /// <summary>
        /// Copies only SortX; the license fields are set again by their initializers, as in every
        /// constructor.
        /// </summary>
        public FindCircleMinMaxPoints(FindCircleMinMaxPoints other)
        {
            _SortX = other._SortX;
        }

        private FindCircleMinMaxPoints(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }

        public bool SortX
        {
            get
            {
                return _SortX;
            }
            set
            {
                if (value != _SortX)
                {
                    _SortX = value;
                    OnChanged(SfSortX);
                }
            }
        }

        public object Clone()
        {
            return new FindCircleMinMaxPoints(this);
        }

        #region helper function Execute
        public FindCircleMinMaxPointToolResults Execute(ICogImage InputImage, CogFindCircleResults CircleResults)
        {
            FindCircleMinMaxPointToolResults Result = new FindCircleMinMaxPointToolResults();
            if (LicenseManager.GetFeatureData(FeatureCode) != 1)
            {
                string msg = "Your site does not have license for this operator";
                Result.Message = msg;
                return Result;
            }

            try
            {
                List<CogFindCircleResult> UsedResults = new List<CogFindCircleResult>();
                if (CircleResults == null)
                {
                    Result.Message = "CircleResults is null";
                    return Result;
                }
                // A fit with zero used points is turned away here, so the list below normally
                // holds at least one entry when it is indexed.
                if (CircleResults.NumPointsUsed == 0)
                {
                    Result.Message = "CircleResults NumPointsUsed = 0";
                    return Result;
                }
                for (int i = 0; i < CircleResults.Count; i++)
                {
                    // A point whose read or copy throws is left out rather than failing the run.
                    // If every point is dropped, indexing the empty list below throws
                    // ArgumentOutOfRangeException, which the outer catch wraps.
                    try
                    {
                        if (CircleResults[i].Used)
                        {
                            UsedResults.Add(new CogFindCircleResult(CircleResults[i]));
                        }
                    } catch {
                    }
                }
                
                if (SortX)
                {
                    // Sorts by X in ascending order. For used points at X = 30, 10 and 20 the
                    // order becomes 10, 20, 30, so the point at X 10 supplies MinX and MinY and
                    // the point at X 30 supplies MaxX and MaxY. The Y values come from those same
                    // points, not from the smallest and largest Y. List.Sort is unstable, so when
                    // several points share the extreme X, which one is picked is not defined.
                    UsedResults.Sort((CogFindCircleResult m, CogFindCircleResult n) => { return m.X.CompareTo(n.X); });
                    if (UsedResults[0].X > UsedResults[UsedResults.Count - 1].X)
                    {
                        Result.MinX = UsedResults[UsedResults.Count - 1].X;
                        Result.MinY = UsedResults[UsedResults.Count - 1].Y;
                        Result.MaxX = UsedResults[0].X;
                        Result.MaxY = UsedResults[0].Y;
                    }
                    else
                    {
                        Result.MinX = UsedResults[0].X;
                        Result.MinY = UsedResults[0].Y;
                        Result.MaxX = UsedResults[UsedResults.Count - 1].X;
                        Result.MaxY = UsedResults[UsedResults.Count - 1].Y;
                    }
                }
                else
                {
                    // Same scheme on Y: the points with the smallest and largest Y supply both
                    // coordinates of Min and Max.
                    UsedResults.Sort((CogFindCircleResult m, CogFindCircleResult n) => { return m.Y.CompareTo(n.Y); });
                    if (UsedResults[0].Y > UsedResults[UsedResults.Count - 1].Y)
                    {
                        Result.MinX = UsedResults[UsedResults.Count - 1].X;
                        Result.MinY = UsedResults[UsedResults.Count - 1].Y;
                        Result.MaxX = UsedResults[0].X;
                        Result.MaxY = UsedResults[0].Y;
                    }
                    else
                    {
                        Result.MinX = UsedResults[0].X;
                        Result.MinY = UsedResults[0].Y;
                        Result.MaxX = UsedResults[UsedResults.Count - 1].X;
                        Result.MaxY = UsedResults[UsedResults.Count - 1].Y;
                    }
                }
                // An empty Message is the success signal the tool checks before returning Accept
                // and drawing its markers.
                Result.Message = "";
                return Result;
            }
            catch (CogException exception)
            {
                // VisionPro exceptions are rethrown; any other exception is wrapped in
                // FindCircleMinMaxPointToolException, which carries only its message.
                throw exception;
            }
            catch (Exception exception)
            {
                throw new FindCircleMinMaxPointToolException(exception.Message);
            }
        }
        #endregion
    }
}
