/*
 * Holds the run parameters of the height calculation and raises a change notification carrying one
 * flag bit whenever a parameter changes value. On each run, Execute first asks the license service
 * for a feature; if it is not enabled, it returns a results object holding only a message and does
 * no calculation. Otherwise it passes the tail fractions, the filter switch and the band limits to
 * HeightCalculator.Calculate and copies every output into a new HeightCalculatorResults.
 * Exceptions that escape are rethrown as CogException, wrapping any other kind.
 */
using System;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.ImageFile;
using System.Runtime.Serialization;
using Cognex.VisionPro3D;
using Cognex.VisionPro3D.Internal;

using Algorithm.License;

namespace ELLEVEL
{
    /// <summary>
    /// Parameters and execution of the height calculation.
    /// </summary>
    [Serializable()]
    public class HeightCalculatorProcess : CogSerializableChangedEventBase, System.ICloneable
    {
        // Serialization Flags
        public const long SfLow = 0x00000001L;
        public const long SfHigh = 0x00000002L;
        public const long SfHighrange = 0x00000004L;
        public const long SfDownhight = 0x00000008L;
        public const long SfUphight = 0x00000010L;
        public const long SfDisplayRegion = 0x00000020L;
        public const long SfIsreadword = 0x00000040L;
        /// <summary>
        /// Next free bit after SfIsreadword (0x80), leaving the bits above it for derived classes.
        /// </summary>
        protected const long SfNextSf = SfIsreadword << 1;

        /// <summary>
        /// Feature code 2048 is looked up through this service at the start of every Execute.
        /// </summary>
        readonly LicenseService _licenseManager = LicenseService.Instance;
        private int _featureCode = 2048;

        /// <summary>
        /// _low and _high are the low and high tail fractions, _highrange switches the band filter
        /// on, and _downhight and _uphight are the band's lower and upper limits, as Execute passes
        /// them to Calculate.
        /// </summary>
        private double _low;
        private double _high;
        private bool _highrange;
        private double _downhight;
        private double _uphight;
        private bool _displayregion;
        private bool _isreadword;

        /// <summary>
        /// Defaults give 1% tails, band filtering off with a band of 10 to 100, and the region
        /// shown.
        /// </summary>
        public HeightCalculatorProcess()
        {
            _low = 1/100.0;
            _high = 1 / 100.0;
            _highrange = false;
            _downhight = 10;
            _uphight = 100;
            _displayregion = true;
            _isreadword = false;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other">The HeightCalculatorProcess to copy from</param>
        public HeightCalculatorProcess(HeightCalculatorProcess other)
        {
            // Only the parameter fields are copied; the license service and feature code come from
            // their field initializers.
            _low = other._low;
            _high = other._high;
            _highrange = other._highrange;
            _downhight = other._downhight;
            _uphight = other._uphight;
            _displayregion = other._displayregion;
            _isreadword = other._isreadword;
        }

        // Serialization constructor
        private HeightCalculatorProcess(SerializationInfo info, StreamingContext context) : base(info, context) { }

        // Run-time properties
        public double Low
        {
            get
            {
                return _low;
            }
            set
            {
                // Setting a value equal to the current one raises no change event; every other
                // property setter below follows this rule with its own flag bit.
                if (value != _low)
                {
                    _low = value;
                    base.OnChanged(SfLow);
                }
            }
        }

        public double High
        {
            get
            {
                return _high;
            }
            set
            {
                if (value != _high)
                {
                    _high = value;
                    base.OnChanged(SfHigh);
                }
            }
        }

        public bool Highrange
        {
            get
            {
                return _highrange;
            }
            set
            {
                if (value != _highrange)
                {
                    _highrange = value;
                    // When true, only distances inside the Downheight to Upheight band count
                    // towards the statistics.
                    base.OnChanged(SfHighrange);
                }
            }
        }

        public double Downheight
        {
            get
            {
                return _downhight;
            }
            set
            {
                if (value != _downhight)
                {
                    _downhight = value;
                    base.OnChanged(SfDownhight);
                }
            }
        }

        public double Upheight
        {
            get
            {
                return _uphight;
            }
            set
            {
                if (value != _uphight)
                {
                    _uphight = value;
                    base.OnChanged(SfUphight);
                }
            }
        }

        public bool DisplayRegion
        {
            get
            {
                return _displayregion;
            }
            set
            {
                if (value != _displayregion)
                {
                    _displayregion = value;
                    base.OnChanged(SfDisplayRegion);
                }
            }
        }

        public bool IsReadword
        {
            get
            {
                return _isreadword;
            }
            set
            {
                if (value != _isreadword)
                {
                    _isreadword = value;
                    base.OnChanged(SfIsreadword);
                }
            }
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns>A new HeightCalculatorProcess that is configured just like this one</returns>
        /// <exception cref="System.Exception">Thrown if there is a platform internal error</exception>
        public object Clone()
        {
            // Cloning goes through the copy constructor, so the clone shares no state with this
            // instance.
            return new HeightCalculatorProcess(this);
        }

        // Run
        /// <summary>
        /// Run
        /// </summary>
        /// <param name="InputImage">The image to process</param>
        /// <param name="BasePlane"></param>
        /// <exception cref="Cognex.VisionPro.Exceptions.CogException">Thrown if there is an internal error</exception>
        /// <exception cref="System.ArgumentNullException">Thrown if any required input is null</exception>
        public HeightCalculatorResults Execute(CogImage16Range InputImage, CogRectangle Region, Cog3DPlane BasePlane)
        {
            HeightCalculatorResults result = new HeightCalculatorResults();

            // Any return value other than 1 stops the run; the result then has zero statistics and
            // only the license message.
            if (1 != _licenseManager.GetFeatureData(_featureCode))
            {
                const string _licenseMessage = "license not actived";
                result.Message = _licenseMessage;
                return result;
            }

            try
            {
                double mean;
                double median;
                double max;
                double min;
                double highTail;
                double lowTail;
                int sumpixels;
                int usedpixels;
                string message = "";

                // High and Low are passed as the high and low tail fractions, Highrange as the
                // filter switch and Downheight and Upheight as the band.
                HeightCalculator.Calculate(InputImage, Region, BasePlane,
                                                _high, _low, _highrange, _downhight, _uphight,
                                                out mean, out median, out max, out min,
                                                out highTail, out lowTail, out sumpixels, out usedpixels, ref message);

                result.Mean = mean;
                result.Median = median;
                result.Minimum = min;
                result.Maximum = max;
                result.LowTail = lowTail;
                result.HighTail = highTail;
                result.Sumpixels = sumpixels;
                result.UsedPixels = usedpixels;

                // The message stays empty unless Calculate found no usable pixels or caught an
                // error, so an empty message marks a successful run.
                result.Message = message;

                return result;
            }
            catch (CogException e)
            {
                throw (e);
            }
            catch (Exception e)
            {
                // Non-Cog exceptions are wrapped so callers only ever see CogException types,
                // keeping the original message text.
                throw (new HeightCalculatorToolException(e.Message));
            }
        }
    }
}
