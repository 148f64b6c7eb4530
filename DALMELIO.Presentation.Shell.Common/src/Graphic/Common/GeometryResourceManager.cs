/*
 * Loads the GeometryStyles XAML dictionary once and gives keyed access to its ROI thumb templates
 * and styles. The only instance is built by the private constructor when the static Instance field
 * is initialized, so the dictionary is loaded the first time the class is used. The string
 * constants are the keys that callers pass in. TryGetStyle is built on TryGetTemplate and adds a
 * cast to Style.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.Common.Graphic.Common
{
    public class GeometryResourceManager
    {
        #region static Field

        public const string EllipseRingTemplate = "ringThumbTemplate";
        public const string RectangleRingTemplate = "rectangleMoveThumbTemplate";

        public const string RectangleROIStyle = "rectangelStyle";
        public const string CaliperRectangleROIStyle = "caliperRectangelStyle";
        public const string EllipseROIStyle = "ellipseStyle";
        public const string VectorROIStyle = "vectorStyle";

        /// <summary>
        /// The only instance; the private constructor prevents any other.
        /// </summary>
        public static GeometryResourceManager Instance = new GeometryResourceManager();
        #endregion

        #region Property

        public ResourceDictionary TemplateDictionary { get; private set; }

        #endregion

        #region Ctor

        private GeometryResourceManager()
        {
            // Setting Source loads and parses the XAML right away. The relative URI is resolved as
            // a component inside the named assembly.
            TemplateDictionary = new ResourceDictionary() { Source = new Uri("/DALMELIO.Presentation.Shell.Common;component/Graphic/Common/GeometryStyles.xaml", UriKind.Relative) };
        }

        #endregion

        #region Method

        public bool TryGetTemplate(string key, out object val)
        {
            // Contains is checked first so that a missing key is reported as false instead of
            // giving a null value.
            if(TemplateDictionary.Contains(key))
            {
                val = TemplateDictionary[key];

                return true;
            }
            val = null;

            return false;
        }

        public ControlTemplate GetEllipseRingTemplate()
        {
            // A missing key makes the indexer give null, so the cast returns null. An entry of
            // another type throws InvalidCastException.
            return (ControlTemplate)TemplateDictionary[EllipseRingTemplate];
        }

        public ControlTemplate GetRectangleRingTemplate()
        {
            return (ControlTemplate)TemplateDictionary[RectangleRingTemplate];
        }

        public bool TryGetStyle(string key, out Style style)
        {
            if(TryGetTemplate(key, out object val))
            {
                // The hard cast throws InvalidCastException if the key holds something other than
                // a Style. A stored null gives false.
                style = (Style)val;

                return style != null;
            }
            style = null;
            return false;
        }


        #endregion
    }
}
