/*
 * Wraps a Halcon window control that draws images, regions and text, with three static instances
 * for atom settings, preview and full-screen preview that views borrow by setting them as content.
 * Drawing runs synchronously on the application dispatcher, and DisplayObject and DisplayRecord
 * also take one static lock shared by all instances. Each display call keeps what it shows in
 * DisplyDataContext, which a double-click hands to ShowFullScren. That method passes the value and
 * the full-screen instance through the interop service, opens a modal popup, and the instance's
 * Loaded handler reads the value back and redraws it. Text goes through disp_message, which turns
 * a box tuple into DispText generic parameters.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Input;
using System.Windows.Media;
using HalconDotNet;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core;
using DALMELIO.HalconTools.UserControls.HMI.Record;

namespace DALMELIO.HalconTools.UserControls
{
    public partial class HalconRecordDisplayHost : UserControl
    {
        /// <summary>
        /// Each static instance is a single control, so a view must set its content back to null on
        /// unload before another view can host it.
        /// </summary>
        public static HalconRecordDisplayHost InstanceUsedByAtom { get; } = new HalconRecordDisplayHost();
        public static HalconRecordDisplayHost InstanceUsedByPreview { get; } = new HalconRecordDisplayHost();
        public static HalconRecordDisplayHost InstanceUsedByPreviewFullScreen { get; } = new HalconRecordDisplayHost();
        /// <summary>
        /// Static, so drawing is serialized across all three shared instances, not per control.
        /// </summary>
        private static object drawingObjectLocker = new object();
        public HTuple MyHalconWindow => halconWindowControl.HalconWindow;
        /// <summary>
        /// Checked on double-click; the record cell sets it to true before showing this host.
        /// </summary>
        public bool CanDoubleClickToShowFullScreen;
        /// <summary>
        /// The last value handed to a display call, or null after Clear; double-click opens this
        /// value full screen.
        /// </summary>
        public object DisplyDataContext;
        public HalconRecordDisplayHost()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Blocks until the UI thread has fitted the view; does nothing while the native window
        /// does not exist yet.
        /// </summary>
        public void SetFullImagePart()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (halconWindowControl.HalconWindow != null)
                {
                    halconWindowControl.SetFullImagePart();
                }
            }));
        }

        /// <summary>
        /// Sets the image as the window background instead of drawing it, then fits the view; a
        /// null image or window does nothing.
        /// </summary>
        private void AttachImage(HImage background)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (background != null && halconWindowControl.HalconWindow != null)
                {
                    HOperatorSet.AttachBackgroundToWindow(background, halconWindowControl.HalconWindow);
                    halconWindowControl.SetFullImagePart();
                }
            }));
        }

        /// <summary>
        /// Draws over what is shown without clearing; the color holds only for this object and is
        /// reset to white so later draws do not inherit it.
        /// </summary>
        public void DisplayObject(HObject obj,string color="white")
        {
            // Set before the dispatcher call, so it changes even when nothing gets drawn.
            DisplyDataContext = obj;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                lock (drawingObjectLocker)
                {
                    // Any exception from Halcon is caught and ignored.
                    try
                    {
                        if (obj != null && halconWindowControl.HalconWindow != null)
                        {
                            HOperatorSet.SetColor(halconWindowControl.HalconWindow, color);
                            HOperatorSet.DispObj(obj, halconWindowControl.HalconWindow);
                            HOperatorSet.SetColor(halconWindowControl.HalconWindow, "white");
                            halconWindowControl.SetFullImagePart();
                        }
                    }
                    catch { }
                }
            }));
        }

        /// <summary>
        /// Removes both the background image and the drawn graphics.
        /// </summary>
        public void Clear()
        {
            DisplyDataContext =null;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                if (halconWindowControl.HalconWindow != null)
                {
                    HOperatorSet.DetachBackgroundFromWindow(halconWindowControl.HalconWindow);
                    HOperatorSet.ClearWindow(halconWindowControl.HalconWindow);
                }
            }));
        }

        /// <summary>
        /// Clears, sets the record image as background, draws the graphics with one DispObj per
        /// color, writes the texts, then fits the view.
        /// </summary>
        public void DisplayRecord(IHalconRecord record)
        {
            DisplyDataContext = record;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                lock (drawingObjectLocker)
                {
                    try
                    {
                       
                        if (halconWindowControl.HalconWindow != null)
                        {
                            Clear();
                            // Clear sets DisplyDataContext to null, so it is set again here.
                            DisplyDataContext = record;
                            //显示图像
                            if (record.Image is HObject hObject)
                            {
                                // An image that is not initialized ends the call right after the
                                // clear, leaving a blank window; a record whose Image is not an
                                // HObject still gets its graphics and texts.
                                if (hObject.IsInitialized())
                                {
                                    HOperatorSet.AttachBackgroundToWindow(hObject, halconWindowControl.HalconWindow);
                                }
                                else
                                {
                                    return;
                                }
                               
                            }

                            //显示图形
                            var hObjGroups = record.DisplayObjects.GroupBy(x => x.Color);
                            // Grouping sets the color once per group, so three red regions and one
                            // green become two DispObj calls.
                            foreach (var hObjGroup in hObjGroups)
                            {
                                HOperatorSet.SetColor(halconWindowControl.HalconWindow, hObjGroup.Key);
                                HObject mergedHObj;
                                // Starts empty and concatenates each item; items whose DispHObject
                                // is not an HObject are skipped, so an empty group draws nothing.
                                HOperatorSet.GenEmptyObj(out mergedHObj);
                                foreach (var item in hObjGroup)
                                {
                                    if(item.DispHObject is HObject hObj)
                                    {
                                        HObject obj;
                                        HOperatorSet.ConcatObj(mergedHObj, hObj,out obj);
                                        mergedHObj = obj;
                                    }
                                }

                                HOperatorSet.DispObj(mergedHObj, halconWindowControl.HalconWindow);
                            }
                            // Reset before the texts; each text passes its own color, so this only
                            // affects later plain draws.
                            HOperatorSet.SetColor(halconWindowControl.HalconWindow, "white");
                            // Grouping here only orders the texts by color; each text still sets
                            // its own font and color.
                            var hTextGroups = record.DisplayTexts.GroupBy(x => x.Color);
                            foreach (var hTextGroup in hTextGroups)
                            {
                                foreach (var item in hTextGroup)
                                {
                                    // The font spec is family-style-size, so FontFamily Arial,
                                    // FontStyle Bold and FontSize 12 give "Arial-Bold-12".
                                    HOperatorSet.SetFont(halconWindowControl.HalconWindow, $"{item.FontFamily}-{item.FontStyle}-{item.FontSize}");
                                    if (item.DispBox)
                                    {                                
                                        // The tuple [BoxColor, "false"] becomes box_color=BoxColor
                                        // plus shadow=false; a BoxColor of "false" turns the box
                                        // off, and "true" keeps the default box.
                                        disp_message(halconWindowControl.HalconWindow, item.Text, item.CoordSystem, item.Row, item.Column, item.Color, new HTuple(item.BoxColor,"false"));
                                    }
                                    else
                                    {
                                        // A single "false" becomes box=false and adds no shadow
                                        // parameter.
                                        disp_message(halconWindowControl.HalconWindow, item.Text, item.CoordSystem, item.Row, item.Column, item.Color, "false");
                                    }
                                }
                            }
                            halconWindowControl.SetFullImagePart();
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }));
        }

        private void halconWindowControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Does nothing until CanDoubleClickToShowFullScreen is set.
        /// </summary>
        private void halconWindowControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (CanDoubleClickToShowFullScreen)
            {
                ShowFullScren(DisplyDataContext);
            }
        }

        /// <summary>
        /// Blocks until the popup closes; the finally clears the service fields and unhooks Loaded
        /// even if the dialog throws, so handlers do not pile up over calls.
        /// </summary>
        public static void ShowFullScren(object value)
        {
            IWindowPopupService windowPopup = DALMELIO.Core.ServiceManager.Instance.GetService<IWindowPopupService>();

            var service = ServiceManager.Instance.GetService<IRealTimeInteropService>();



            // Hooked before the dialog opens, so when the popup loads the full-screen instance it
            // redraws the value.
            InstanceUsedByPreviewFullScreen.Loaded += InstanceUsedByPreviewFullScreen_Loaded;
            service.HalconPreviewControl = InstanceUsedByPreviewFullScreen;
            service.HalconPreviewViewModel = value;
            try
            {
                windowPopup.ShowDialogWindow(DALMELIO.Models.Base.Specific.Enums.WindowType.HalconPreview);
            }
            finally
            {
                service.HalconPreviewViewModel = null;
                service.HalconPreviewControl = null;
                InstanceUsedByPreviewFullScreen.Loaded -= InstanceUsedByPreviewFullScreen_Loaded;
            }
        }
        /// <summary>
        /// Reads the value from the service, not from an argument: an HImage is drawn as an object,
        /// an IHalconRecord through DisplayRecord, and anything else leaves the window cleared.
        /// </summary>
        private static void InstanceUsedByPreviewFullScreen_Loaded(object sender, RoutedEventArgs e)
        {
            var service = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            var value = service.HalconPreviewViewModel;
            InstanceUsedByPreviewFullScreen.Clear();

            if (value is HImage image)
            {
                InstanceUsedByPreviewFullScreen.DisplayObject(image);
            }
            else
            {
                if (value is IHalconRecord hRecord)
                {
                    InstanceUsedByPreviewFullScreen.DisplayRecord(hRecord);
                }
            }
        }

        /// <summary>
        /// Returns at once on an empty row or column and maps a row or column of -1 to 12. It turns
        /// Box into generic parameter tuples, maps any coordinate system but "window" to "image"
        /// and an empty color to an empty tuple, then calls DispText. The input copies are disposed
        /// on both exit paths.
        /// </summary>
        private void disp_message(HTuple hv_WindowHandle, HTuple hv_String, HTuple hv_CoordSystem,
      HTuple hv_Row, HTuple hv_Column, HTuple hv_Color, HTuple hv_Box)
        {
            // Local control variables 

            HTuple hv_GenParamName = new HTuple(), hv_GenParamValue = new HTuple();
            // Copies let the procedure replace these values without changing the caller's tuples.
            HTuple hv_Color_COPY_INP_TMP = new HTuple(hv_Color);
            HTuple hv_Column_COPY_INP_TMP = new HTuple(hv_Column);
            HTuple hv_CoordSystem_COPY_INP_TMP = new HTuple(hv_CoordSystem);
            HTuple hv_Row_COPY_INP_TMP = new HTuple(hv_Row);

            //This procedure displays text in a graphics window.
            //
            //Input parameters:
            //WindowHandle: The WindowHandle of the graphics window, where
            //   the message should be displayed
            //String: A tuple of strings containing the text message to be displayed
            //CoordSystem: If set to 'window', the text position is given
            //   with respect to the window coordinate system.
            //   If set to 'image', image coordinates are used.
            //   (This may be useful in zoomed images.)
            //Row: The row coordinate of the desired text position
            //   A tuple of values is allowed to display text at different
            //   positions.
            //Column: The column coordinate of the desired text position
            //   A tuple of values is allowed to display text at different
            //   positions.
            //Color: defines the color of the text as string.
            //       If set to [], '' or 'auto' the currently set color is used.
            //       If a tuple of strings is passed, the colors are used cyclically...
            //       - if |Row| == |Column| == 1: for each new textline
            //       - if |Row| == |Column| == |String|: for each new text
            //       - otherwise for each text position.
            //Box: If Box[0] is set to 'true', the text is written within a box.
            //     If set to' false', no box is displayed.
            //     If set to a color string (e.g. 'white', '#FF00CC', etc.),
            //       the text is written in a box of that color.
            //     An optional second value for Box (Box[1]) controls if a shadow is displayed:
            //       'true' -> display a shadow in a default color
            //       'false' -> display no shadow
            //       otherwise -> use given string as color string for the shadow color
            //
            //default settings
            if ((int)(new HTuple(hv_Row_COPY_INP_TMP.TupleEqual(new HTuple()))).TupleOr(new HTuple(hv_Column_COPY_INP_TMP.TupleEqual(
                new HTuple())))!=0)
            {
                hv_Color_COPY_INP_TMP.Dispose();
                hv_Column_COPY_INP_TMP.Dispose();
                hv_CoordSystem_COPY_INP_TMP.Dispose();
                hv_Row_COPY_INP_TMP.Dispose();
                hv_GenParamName.Dispose();
                hv_GenParamValue.Dispose();

                return;
            }
            // With row -1 and column 40, the row becomes 12 and the column stays 40.
            if ((int)(new HTuple(hv_Row_COPY_INP_TMP.TupleEqual(-1))) != 0)
            {
                hv_Row_COPY_INP_TMP.Dispose();
                hv_Row_COPY_INP_TMP = 12;
            }
            if ((int)(new HTuple(hv_Column_COPY_INP_TMP.TupleEqual(-1))) != 0)
            {
                hv_Column_COPY_INP_TMP.Dispose();
                hv_Column_COPY_INP_TMP = 12;
            }
            //
            //Convert the parameter Box to generic parameters.
            hv_GenParamName.Dispose();
            hv_GenParamName = new HTuple();
            hv_GenParamValue.Dispose();
            hv_GenParamValue = new HTuple();
            // For example, Box ["red","false"] gives names [box_color, shadow] and values [red,
            // false]; an empty Box adds no parameters.
            if ((int)(new HTuple(hv_Box.TupleLength().TupleGreater(0))) != 0)
            {
                if ((int)(new HTuple(hv_Box.TupleSelect(0).TupleEqual("false"))) != 0)
                {
                    //Display no box
                    using (new HDevDisposeHelper())
                    {
                        HTuple ExpTmpLocalVar_GenParamName = hv_GenParamName.TupleConcat("box");
                        hv_GenParamName.Dispose();
                        hv_GenParamName = ExpTmpLocalVar_GenParamName;
                    }
                    using (new HDevDisposeHelper())
                    {
                        HTuple ExpTmpLocalVar_GenParamValue = hv_GenParamValue.TupleConcat("false");
                        hv_GenParamValue.Dispose();
                        hv_GenParamValue = ExpTmpLocalVar_GenParamValue;
                    }
                }
                else if ((int)(new HTuple(hv_Box.TupleSelect(0).TupleNotEqual("true"))) != 0)
                {
                    //Set a color other than the default
                    using (new HDevDisposeHelper())
                    {
                        HTuple ExpTmpLocalVar_GenParamName = hv_GenParamName.TupleConcat("box_color");
                        hv_GenParamName.Dispose();
                        hv_GenParamName = ExpTmpLocalVar_GenParamName;
                    }
                    using (new HDevDisposeHelper())
                    {
                        HTuple ExpTmpLocalVar_GenParamValue = hv_GenParamValue.TupleConcat(hv_Box.TupleSelect(0));
                        hv_GenParamValue.Dispose();
                        hv_GenParamValue = ExpTmpLocalVar_GenParamValue;
                    }
                }
            }
            // The second Box value follows the same rule: "false" turns the shadow off, "true"
            // keeps the default, and any other string sets the shadow color.
            if ((int)(new HTuple(hv_Box.TupleLength().TupleGreater(1))) != 0)
            {
                if ((int)(new HTuple(hv_Box.TupleSelect(1).TupleEqual("false"))) != 0)
                {
                    //Display no shadow.
                    using (new HDevDisposeHelper())
                    {
                        HTuple ExpTmpLocalVar_GenParamName = hv_GenParamName.TupleConcat("shadow");
                        hv_GenParamName.Dispose();
                        hv_GenParamName = ExpTmpLocalVar_GenParamName;
                    }
                    using (new HDevDisposeHelper())
                    {
                        HTuple ExpTmpLocalVar_GenParamValue = hv_GenParamValue.TupleConcat("false");
                        hv_GenParamValue.Dispose();
                        hv_GenParamValue = ExpTmpLocalVar_GenParamValue;
                    }
                }
                else if ((int)(new HTuple(hv_Box.TupleSelect(1).TupleNotEqual("true"))) != 0)
                {
                    //Set a shadow color other than the default.
                    using (new HDevDisposeHelper())
                    {
                        HTuple ExpTmpLocalVar_GenParamName = hv_GenParamName.TupleConcat("shadow_color");
                        hv_GenParamName.Dispose();
                        hv_GenParamName = ExpTmpLocalVar_GenParamName;
                    }
                    using (new HDevDisposeHelper())
                    {
                        HTuple ExpTmpLocalVar_GenParamValue = hv_GenParamValue.TupleConcat(hv_Box.TupleSelect(1));
                        hv_GenParamValue.Dispose();
                        hv_GenParamValue = ExpTmpLocalVar_GenParamValue;
                    }
                }
            }
            //Restore default CoordSystem behavior.
            if ((int)(new HTuple(hv_CoordSystem_COPY_INP_TMP.TupleNotEqual("window"))) != 0)
            {
                // Any value other than "window", including an empty tuple, falls back to image
                // coordinates.
                hv_CoordSystem_COPY_INP_TMP.Dispose();
                hv_CoordSystem_COPY_INP_TMP = "image";
            }
            //
            if ((int)(new HTuple(hv_Color_COPY_INP_TMP.TupleEqual(""))) != 0)
            {
                //disp_text does not accept an empty string for Color.
                hv_Color_COPY_INP_TMP.Dispose();
                hv_Color_COPY_INP_TMP = new HTuple();
            }
            //
            HOperatorSet.DispText(hv_WindowHandle, hv_String, hv_CoordSystem_COPY_INP_TMP,
                hv_Row_COPY_INP_TMP, hv_Column_COPY_INP_TMP, hv_Color_COPY_INP_TMP, hv_GenParamName,
                hv_GenParamValue);
            // Only the copies and the generic tuples made here are disposed; the caller's tuples
            // stay untouched.
            hv_Color_COPY_INP_TMP.Dispose();
            hv_Column_COPY_INP_TMP.Dispose();
            hv_CoordSystem_COPY_INP_TMP.Dispose();
            hv_Row_COPY_INP_TMP.Dispose();
            hv_GenParamName.Dispose();
            hv_GenParamValue.Dispose();

            return;
        }
    }
}
