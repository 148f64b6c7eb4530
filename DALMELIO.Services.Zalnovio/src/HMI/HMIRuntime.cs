/*
 * Holds the runtime window's size, position, full-screen flag and window state as plain fields
 * behind properties. It converts them to and from one XML element with one attribute each. When an
 * attribute is missing, Deserialize falls back to the same values a new instance starts with. A
 * round trip through Serialize therefore keeps every value.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.HMI
{
    public class HMIRuntime : IHMIRuntime, ISerialize
    {
        private const string SegWidth = "Width";
        private const string SegHeight = "Height";
        private const string SegPositionX = "X";
        private const string SegPositionY = "Y";
        private const string SegFullScreen = "FullScreen";
        private const string SegWindowState = "WindowState";
		/// <summary>
		/// Internal, static and not readonly, so code anywhere in the assembly can change the
		/// element name that every instance writes.
		/// </summary>
		internal static string SegHMIRuntime = "HMIRuntime";
		double _width;
        double _height;
        double _left;
        double _top;
        bool _fullScreen;
        /// <summary>
        /// Starting window state, also the fallback Deserialize uses when the WindowState attribute
        /// is missing.
        /// </summary>
        int _windowState = 2;

        public double Width
        {
            get
            {
                return _width;
            }

            set
            {
                _width = value;
            }
        }

        public double Height
        {
            get
            {
                return _height;
            }

            set
            {
                _height = value;
            }
        }

        public double Top
        {
            get
            {
                return _top;
            }

            set
            {
                _top = value;
            }
        }

        public double Left
        {
            get
            {
                return _left;
            }

            set
            {
                _left = value;
            }
        }

        public bool FullScreen
        {
            get
            {
                return _fullScreen;
            }

            set
            {
                _fullScreen = value;
            }
        }

        public int WindowState
        {
            get { return _windowState; }
            set { _windowState = value; }
        }

		public void Deserialize(XElement ele)
		{
			// Width, Height and both coordinates fall back to 0.0, and FullScreen to false,
			// matching the field defaults.
			Width = ele.GetAttributeValue(SegWidth, 0.0);
			Height = ele.GetAttributeValue(SegHeight, 0.0);
			// Left is stored under the X attribute and Top under Y, matching Serialize.
			Left = ele.GetAttributeValue(SegPositionX, 0.0);
			Top = ele.GetAttributeValue(SegPositionY, 0.0);
			FullScreen = ele.GetAttributeValue(SegFullScreen, false);
			this.WindowState = ele.GetAttributeValue(SegWindowState, 2);
		}

		public XElement Serialize()
        {
            XElement ele = new XElement(SegHMIRuntime);
            ele.SetAttributeValue(SegWidth, Width);
            ele.SetAttributeValue(SegHeight, Height);
            ele.SetAttributeValue(SegPositionX, Left);
            ele.SetAttributeValue(SegPositionY, Top);
            ele.SetAttributeValue(SegFullScreen, FullScreen);
			ele.SetAttributeValue(SegWindowState, this.WindowState);
			return ele;
        }

        /// <summary>
        /// Has an empty body, so calling it changes no state.
        /// </summary>
        public void OnClean()
        {
        }
	}
}
