/*
 * Hosts a VisionPro record display inside a WPF control, with one shared static instance for each
 * screen that uses it. SetImage, SetRecord and Clear each pass to a private method that swaps the
 * display's image or record under _lock. SeCogImageSetting then applies an optional color map and
 * either tunes the display or sets custom color limits. The background color is reapplied on load
 * and after every record change or clear.
 */
using System;
using System.Linq;
using Cognex.VisionPro;
using Cognex.VisionPro.Display;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using DALMELIO.Services.Zalnovio.HMI;
using DALMELIO.Core.Log;
using DALMELIO.CognexExt.Models.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.CognexExt.UserControls;

/// <summary>
/// RecordDisplayHost.xaml 的互動邏輯
/// </summary>
public partial class RecordDisplayHost : UserControl
{

    /// <summary>
    /// Each static instance is a separate display, so screens using different properties never
    /// share images, records or graphics.
    /// </summary>
    public static RecordDisplayHost InstanceUsedByAtom { get; } = new();
    public static RecordDisplayHost InstanceUsedByAtomCalibration { get; } = new();
    public static RecordDisplayHost InstanceUsedByAtomCalibrationPopup { get; } = new();
    public static RecordDisplayHost InstanceUsedByAtomSetPin { get; } = new();
    public static RecordDisplayHost InstanceUsedByAtomFitFixture { get; } = new();
    public static RecordDisplayHost InstanceUsedByAtomLabelGraphics { get; } = new();
    public static RecordDisplayHost InstanceUsedByPreview { get; } = new();
    public static RecordDisplayHost InstanceUsedByPreviewFullScreen { get; } = new();
    /// <summary>
    /// Shared by all instances and reapplied by UpdateBackColor whenever the display may have reset
    /// it.
    /// </summary>
    private static System.Drawing.Color BackColor = System.Drawing.Color.FromArgb(0xFF, 0x1c, 0x1c, 0x1c);

    /// <summary>
    /// Resolved once by name through reflection in the constructor and invoked by SeCogImageSetting
    /// when the tune mode calls for it.
    /// </summary>
    private MethodInfo _tuneMethod;
    public RecordDisplayHost()
    {
        InitializeComponent();
        // Completes the display's initialization cycle before its scroll bar and fit properties
        // are set.
        _display.BeginInit();
        _display.EndInit();
        _display.VerticalScrollBar = false;
        _display.HorizontalScrollBar = false;
        _display.AutoFit = true;
        _tuneMethod = this._display.GetType().GetMethod("Tune");
        UpdateBackColor();
    }

    public Cognex.VisionPro.CogRecordDisplay RecordDisplay => _display;
    public System.Windows.Forms.Integration.WindowsFormsHost Host => host;
    /// <summary>
    /// 處理多執行序下顯示讀取不到的問題
    /// </summary>
    private object _lock = new object();

    /// <summary>
    /// BackColor of _display is not able to be applied before _display has been loaded
    /// Apply BackColor after this control has been loaded
    /// </summary>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        UpdateBackColor();
    }

    #region Image setting
    private void InnerSetImage(ICogImage image, CogImageSetting cogImageSetting = null)
    {
        // Same lock as record setting, clearing and back color updates, so only one of them
        // changes the display at a time.
        lock (_lock)
        {
            // Graphics are cleared first so overlays drawn for the previous image are not left
            // over the new one.
            _display.StaticGraphics.Clear();
            _display.InteractiveGraphics.Clear();

            _display.Image = image;

            SeCogImageSetting(cogImageSetting);
        }
    }

    public void SetImage(ICogImage image, IAtomCog atom, CogImageSetting cogImageSetting = null)
    {
        InnerSetImage(image, cogImageSetting);
    }
    #endregion


    #region record setting
    private void InnerSetRecord(ICogRecord record, CogImageSetting cogImageSetting = null)
    {
        lock (_lock)
        {
            if (record != null)
            {
                // Also locks the record itself, so other code locking on the same record cannot
                // run while it is being assigned to the display.
                lock (record)
                {
                    try
                    {
                        _display.Record = record;
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged only when error logging is enabled and is not
                        // rethrown; the image setting and back color steps still run.
                        if (InstanceLogBase.IsErrorEnable)
                        {
                            RunningLog.WriteError(VPModule.HMI, nameof(RecordDisplayHost), "0x00411290", ex.ToString());
                        }

                    }
                }
            }
            else
            {
                // A null record clears both record and image, so it also removes a plain image set
                // through SetImage.
                if (_display.Record != null)
                {
                    _display.Record = null;
                }
                if (_display.Image != null)
                {
                    _display.Image = null;
                }
            }
            SeCogImageSetting(cogImageSetting);
        }
        UpdateBackColor();
    }

    public void SetRecord(ICogRecord record, IAtomCog atom = null, CogImageSetting cogImageSetting = null)
    {
        
        InnerSetRecord(record, cogImageSetting);
    }
    #endregion


    private void InnerClear()
    {
        lock (_lock)
        {
            _display.Image = null;
            _display.Record = null;
        }
        UpdateBackColor();
    }

    public void Clear(IAtomCog atom = null)
    {
        InnerClear();
    }
    
    #region Private Method
    private void SeCogImageSetting(CogImageSetting cogImageSetting)
    {
        if (cogImageSetting == null) return;

        if (_display.ColorMapPredefined != cogImageSetting.DisplayMode)
        {
            _display.ColorMapPredefined = cogImageSetting.DisplayMode;
        }

        // OneTime tunes only while Tuned is false; this method never sets Tuned.
        if (cogImageSetting.TuneMode == D3DDisplayColorTuneEnum.EveryTime ||
            (cogImageSetting.TuneMode == D3DDisplayColorTuneEnum.OneTime && !cogImageSetting.Tuned))
        {
            _tuneMethod.Invoke(_display, null);
        }
        else if (cogImageSetting.TuneMode == D3DDisplayColorTuneEnum.Custom)
        {
            // Limits are given in pixel values; 8-bit grey and planar color images use 255 as full
            // scale, and other image types use 65535.
            int maxValue = UInt16.MaxValue;
            if (_display.Image is CogImage8Grey || _display.Image is CogImage24PlanarColor)
            {
                maxValue = Byte.MaxValue;
            }

            int lowerLimit = cogImageSetting.LowerLimit;
            int upperLimit = cogImageSetting.UpperLimit;

            // Each limit is scaled to 0..1 and clamped; for an 8-bit image, LowerLimit 51 gives
            // 51/255 = 0.2, and UpperLimit 300 gives about 1.18, which is clamped to 1.
            _display.ColorMapLowerRoiLimit = Math.Min(Math.Max(lowerLimit * 1.0 / maxValue, 0), 1);
            _display.ColorMapUpperRoiLimit = Math.Min(Math.Max(upperLimit * 1.0 / maxValue, 0), 1);
        }
    }

    private void UpdateBackColor()
    {
        lock (_lock)
        {
            _display.BackColor = BackColor;
        }
    }
    #endregion




}
