/*
 * Holds one run's output of the extreme-point search: the minimum and maximum point coordinates,
 * the line they were measured from, and a message that is empty on success.
 * FindLineExtremePoints.Execute fills it, FindLineExtremePointTool keeps it as Result and reads it
 * for the run outcome and markers, and Clone lets copies of the tool hold separate instances.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.ToolBlock;
using Cognex.VisionPro.ToolGroup;
using Cognex.VisionPro.Dimensioning;
using Cognex.VisionPro.CalibFix;
using Algorithm.License;
using System.Numerics;

namespace ELLEVEL
{
    [Serializable()]
    public class FindLineExtremePointToolResults : CogSerializableObjectBase, ICloneable
    {
        /// <summary>
        /// These are copied straight from the chosen LineResults entries, in the found line's
        /// space; they stay 0 when a run returns early with a message.
        /// </summary>
        double _minimumX;
        double _minimumY;
        double _maximumX;
        double _maximumY;

        CogLine _calculateLine;
        /// <summary>
        /// This is null until set; the tool treats only the empty string as success.
        /// </summary>
        string _msg;

        public FindLineExtremePointToolResults()
        {
        }

#region Copy Constructor
        /// <summary>
        /// Values are copied, but both instances refer to the same CogLine object, so a change made
        /// through one shows in the other.
        /// </summary>
        public FindLineExtremePointToolResults(FindLineExtremePointToolResults other)
        {
            this._minimumX = other._minimumX;
            this._minimumY = other._minimumY;
            this._maximumX = other._maximumX;
            this._maximumY = other._maximumY;
            this._calculateLine = other._calculateLine;
            this._msg = other._msg;
        }

        /// <summary>
        /// Sets every field in one call; Execute itself uses the parameterless constructor and the
        /// setters instead.
        /// </summary>
        public FindLineExtremePointToolResults(double minimumX, double minimumY, double maximumX, double maximumY, CogLine calculateLine, string message)
        {
            this._minimumX = minimumX;
            this._minimumY = minimumY;
            this._maximumX = maximumX;
            this._maximumY = maximumY;
            this._calculateLine = calculateLine;
            this._msg = message;
        }


#endregion
        protected FindLineExtremePointToolResults(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public double MinimumX{
            set
            {
                this._minimumX = value;
            }
            get
            {
                return this._minimumX;
            }
        }

        public double MinimumY{
            set
            {
                this._minimumY = value;
            }
            get
            {
                return this._minimumY;
            }
        }

        public double MaximumX{
            set
            {
                this._maximumX = value;
            }
            get
            {
                return this._maximumX;
            }
        }

        public double MaximumY{
            set
            {
                this._maximumY = value;
            }
            get
            {
                return this._maximumY;
            }
        }

        public CogLine CalculateLine
        {
            set
            {
                this._calculateLine = value;
            }
            get
            {
                return this._calculateLine;
            }
        }

        public string Message
        {
            set
            {
                this._msg = value;
            }
            get
            {
                return this._msg;
            }
        }
        /// <summary>
        /// Cloning goes through the copy constructor, so the clone shares CalculateLine with the
        /// original.
        /// </summary>
        public object Clone()
        {
            return new FindLineExtremePointToolResults(this);
        }
    }
}
