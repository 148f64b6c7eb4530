/*
 * Serializable container for one run's statistics and status message: mean, median, minimum,
 * maximum, both tail values and the two pixel counts. Values are set either through the full
 * constructor or through plain get and set properties, with no validation or change events. Copies
 * are made field by field through the copy constructor, which Clone uses.
 */
using System;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization;

namespace ELLEVEL
{
    [Serializable()]
    public class HeightCalculatorResults : CogSerializableObjectBase, System.ICloneable
    {
        private double _mean;
        private double _median;
        private double _min;
        private double _max;
        /// <summary>
        /// _low and _high hold the low and high tail distances, exposed as LowTail and HighTail.
        /// </summary>
        private double _low;
        private double _high;
        private int _sumpixels;
        private int _usedpixels;
        private string _msg;

        public HeightCalculatorResults() { }
        public HeightCalculatorResults(HeightCalculatorResults other)
        {
            _mean = other._mean;
            _median = other._median;
            _min = other._min;
            _max = other._max;
            _low = other._low;
            _high = other._high;
            _sumpixels = other._sumpixels;
            _usedpixels = other._usedpixels;
            _msg = other._msg;
        }

        /// <summary>
        /// The middle argument is stored as the median.
        /// </summary>
        public HeightCalculatorResults(double mean, double middle, double min, double max, double low, double high, int sumpixels, int usedpixels, string message)
        {
            _mean = mean;
            _median = middle;
            _min = min;
            _max = max;
            _low = low;
            _high = high;
            _sumpixels = sumpixels;
            _usedpixels = usedpixels;
            _msg = message;
        }

        /// <summary>
        /// Its body is empty; restoring the fields is left to the base class.
        /// </summary>
        private HeightCalculatorResults(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        public double Mean
        {
            get { return _mean; }
            set { _mean = value; }
        }
        public double Median
        {
            get { return _median; }
            set { _median = value; }
        }
        public double Minimum
        {
            get { return _min; }
            set { _min = value; }
        }
        public double Maximum
        {
            get { return _max; }
            set { _max = value; }
        }
        public double LowTail
        {
            get { return _low; }
            set { _low = value; }
        }
        public double HighTail
        {
            get { return _high; }
            set { _high = value; }
        }
        public int Sumpixels
        {
            get { return _sumpixels; }
            set { _sumpixels = value; }
        }
        public int UsedPixels
        {
            get { return _usedpixels; }
            set { _usedpixels = value; }
        }
        
        public string Message
        {
            get { return _msg; }
            set { _msg = value; }
        }

        public object Clone()
        {         
               // A new instance receives every field, so changing a clone does not change the
               // original.
               return new HeightCalculatorResults(this);
        }

    }
}
