/*
 * Connects the settings panel of a 3D display control to its rendering state: polygon mode,
 * rotation animation, colors, the view matrix, control size and texture channel. Most handlers end
 * by invalidating the GL control or rebuilding the model, so each change shows on the next paint.
 * The rotation timer advances a counter, turns it into a phase, and UpdateRotateDisplay turns the
 * phase into either an absolute Z angle or incremental rotateBy steps. Three texture-channel
 * methods convert between the combo box index and Auxiliary2DType. BuildLanguage fills the
 * dictionary that Translate reads, so it has to run before SetLanguage, which relabels every
 * control through ApplyLanguage.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using OpenTK;
using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics;

using Cudafy;
using Cudafy.Host;
using Cudafy.Translator;

namespace BraveTro
{
    public partial class MPDisplayer3D : System.Windows.Forms.UserControl
    {
        #region Render/Transform

        /// <summary>
        /// CheckedChanged fires for both the button that gains the check and the one that loses it,
        /// so the Checked test lets only the newly selected button set ModelPolygon; the same
        /// pattern holds for the Line and Fill handlers.
        /// </summary>
        private void PolygonPointRbt_CheckedChanged(object sender, EventArgs e)
        {
            if (PolygonPointRbt.Checked)
                ModelPolygon = MPModelPolygonType.Point;
        }

        private void PolygonLineRbt_CheckedChanged(object sender, EventArgs e)
        {
            if (PolygonLineRbt.Checked)
                ModelPolygon = MPModelPolygonType.Line;
        }

        private void PolygonFillRbt_CheckedChanged(object sender, EventArgs e)
        {
            if (PolygonFillRbt.Checked)
                ModelPolygon = MPModelPolygonType.Fill;
        }

        /// <summary>
        /// One handler serves all three rotation buttons; sender identity picks the mode, and the
        /// event from the button being unchecked matches no branch. Off also stops the timer, so no
        /// more ticks move the view.
        /// </summary>
        private void RotationRbt_CheckedChanged(object sender, EventArgs e)
        {
            if (sender == RotationOffRbt && RotationOffRbt.Checked)
            {
                RotateMode = RotateModeEnumType.Disabled;
                RotateTmr.Enabled = false;
            }
            else if (sender == RotationSwingRbt && RotationSwingRbt.Checked)
            {
                RotateMode = RotateModeEnumType.Swing;
                RotateTmr.Enabled = true;
            }
            else if (sender == RotationZRbt && RotationZRbt.Checked)
            {
                RotateMode = RotateModeEnumType.RoundZ;
                RotateTmr.Enabled = true;
            }
        }

        private void TransparentBGCkb_CheckedChanged(object sender, EventArgs e)
        {
            TransparentBackGroundSnapshot = TransparentBGCkb.Checked;
        }

        private void RotateTmr_Tick(object sender, EventArgs e)
        {
            // Ticks while the control is hidden are skipped without advancing the counter, so the
            // animation resumes from the same phase.
            if (!Visible)
                return;
            // The speed bar value is scaled per mode: with speed 10, RoundZ adds 10/4 = 2.5 per
            // tick while Swing adds 10/0.5 = 20, so swinging runs eight times faster at the same
            // setting.
            this.m_RotateCnt += RotateSpeedScb.Value / (m_RotateMode == RotateModeEnumType.RoundZ ? (float)(4) : (float)(0.5));
            // The counter resets to 0 instead of subtracting 500, so any overshoot past 500 is
            // dropped at each wrap.
            if (m_RotateCnt > 500)
                m_RotateCnt = 0;
            // 500 counts map to one full turn of 2π radians; for example, a counter of 250 gives a
            // phase of π.
            m_RotatePhase = (float)((float)m_RotateCnt / (float)500 * 2 * Math.PI);
            UpdateRotateDisplay();
        }

        public RotateModeEnumType RotateMode
        {
            get { return m_RotateMode; }
            set
            {
                // Repeated assignments of the current mode do nothing. Otherwise the matching
                // radio button is checked first, which raises its CheckedChanged event before
                // m_RotateMode is stored.
                if (m_RotateMode != value)
                {
                    if (value == RotateModeEnumType.Disabled)
                        RotationOffRbt.Checked = true;
                    if (value == RotateModeEnumType.Swing)
                        RotationSwingRbt.Checked = true;
                    if (value == RotateModeEnumType.RoundZ)
                        RotationZRbt.Checked = true;
                    m_RotateMode = value;
                }
            }
        }

        public int RotateSpeed
        {
            // Speed and amplitude live only in the scroll bars, so reading these properties always
            // returns what the panel currently shows.
            get { return RotateSpeedScb.Value; }
            set { RotateSpeedScb.Value = value; }
        }

        public int RotateAmplitude
        {
            get { return RotateAmplitudeScb.Value; }
            set { RotateAmplitudeScb.Value = value; }
        }

        public float RotatePhase
        {
            get { return m_RotatePhase; }
            set
            {
                // Setting the phase from code redraws immediately, without waiting for a timer
                // tick.
                m_RotatePhase = value;
                UpdateRotateDisplay();
            }
        }

        void UpdateRotateDisplay()
        {
            // RoundZ sets an absolute angle from the phase, converted from radians to degrees; a
            // phase of π gives 180 degrees.
            if (m_RotateMode == RotateModeEnumType.RoundZ)
            {
                m_ViewMatrix.ObjZRotDeg = (float)(m_RotatePhase / Math.PI * 180);
            }
            else
            {
                // Swing samples a point on the unit circle and passes rotateBy only the change
                // since the previous sample held in dx and dy. Summed over a cycle, these steps
                // trace a circle scaled by amplitude × 3. With amplitude 2, moving from phase 0
                // (0, 1) to π/2 (1, 0) rotates by (6, -6).
                tmpx = (float)Math.Sin(m_RotatePhase);
                tmpy = (float)Math.Cos(m_RotatePhase);
                rotateBy(1 * RotateAmplitudeScb.Value * 3 * (tmpx - dx), 1 * RotateAmplitudeScb.Value * 3 * (tmpy - dy), 0);
                dx = tmpx;
                dy = tmpy;
            }

            // m_ViewMatrix is assigned back through the ViewMatrix property so the property setter
            // sees the updated angles.
            ViewMatrix = m_ViewMatrix;

            mGlControl.Invalidate();
        }

        #endregion

        #region GetColors
        /// <summary>
        /// One handler serves every color swatch. The dialog is seeded with the current color, and
        /// the swatch's BackColor is set from dlg.Color after the dialog closes.
        /// </summary>
        private void ColorLbl_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.ColorDialog dlg = new ColorDialog();
            if (sender == ColorBackgroundLbl)
            {
                dlg.Color = this.BackgroundColor;
                if (dlg.ShowDialog() == DialogResult.OK)
                    this.BackgroundColor = dlg.Color;
            }
            else if (sender == ColorTooLowLbl)
            {
                // The too-low and too-high colors are written straight into m_ColorArr at indices
                // 0 and 10000, and only Update3DModel follows.
                dlg.Color = Utils.TooLowColor;
                if (dlg.ShowDialog() == DialogResult.OK)
                    m_ColorArr[0] = dlg.Color;
                ColorTooLowLbl.BackColor = dlg.Color;
                Update3DModel();
            }
            else if (sender == ColorStop0Lbl)
            {
                // Stop colors are stored in Utils.DepthColorStops, and InitColorArray is called
                // before Update3DModel so the color array built from the stops is refreshed before
                // the model is rebuilt; stops 1 to 5 follow the same sequence.
                dlg.Color = Utils.DepthColorStops[0];
                if (dlg.ShowDialog() == DialogResult.OK)
                    Utils.DepthColorStops[0] = dlg.Color;
                ColorStop0Lbl.BackColor = dlg.Color;
                InitColorArray();
                Update3DModel();
            }
            else if (sender == ColorStop1Lbl)
            {
                dlg.Color = Utils.DepthColorStops[1];
                if (dlg.ShowDialog() == DialogResult.OK)
                    Utils.DepthColorStops[1] = dlg.Color;
                ColorStop1Lbl.BackColor = dlg.Color;
                InitColorArray();
                Update3DModel();
            }
            else if (sender == ColorStop2Lbl)
            {
                dlg.Color = Utils.DepthColorStops[2];
                if (dlg.ShowDialog() == DialogResult.OK)
                    Utils.DepthColorStops[2] = dlg.Color;
                ColorStop2Lbl.BackColor = dlg.Color;
                InitColorArray();
                Update3DModel();
            }
            else if (sender == ColorStop3Lbl)
            {
                dlg.Color = Utils.DepthColorStops[3];
                if (dlg.ShowDialog() == DialogResult.OK)
                    Utils.DepthColorStops[3] = dlg.Color;
                ColorStop3Lbl.BackColor = dlg.Color;
                InitColorArray();
                Update3DModel();
            }
            else if (sender == ColorStop4Lbl)
            {
                dlg.Color = Utils.DepthColorStops[4];
                if (dlg.ShowDialog() == DialogResult.OK)
                    Utils.DepthColorStops[4] = dlg.Color;
                ColorStop4Lbl.BackColor = dlg.Color;
                InitColorArray();
                Update3DModel();
            }
            else if (sender == ColorStop5Lbl)
            {
                dlg.Color = Utils.DepthColorStops[5];
                if (dlg.ShowDialog() == DialogResult.OK)
                    Utils.DepthColorStops[5] = dlg.Color;
                ColorStop5Lbl.BackColor = dlg.Color;
                InitColorArray();
                Update3DModel();
            }
            else if (sender == ColorTooHighLbl)
            {
                dlg.Color = Utils.TooHighColor;
                if (dlg.ShowDialog() == DialogResult.OK)
                    m_ColorArr[10000] = dlg.Color;
                ColorTooHighLbl.BackColor = dlg.Color;
                Update3DModel();
            }
        }
        #endregion

        private void SetSizeBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // float.Parse uses the current culture; empty, malformed or out-of-range text
                // throws, so the catch shows the message and leaves PointLineSize unchanged.
                PointLineSize =  float.Parse(PointLineSizeTbx.Text);
            }
            catch
            {
                MessageBox.Show("Invalid value");
            }
        }

        private void SetViewAndPoseBtn_Click(object sender, EventArgs e)
        {
            // All nine fields are parsed into a fresh struct before anything is applied, so a
            // single bad box leaves the current view untouched; the return in the catch skips the
            // assignment.
            ViewMatrixStruct vms = new ViewMatrixStruct();
            try
            {
                vms.XTrans = float.Parse(XTransTbx.Text);
                vms.YTrans = float.Parse(YTransTbx.Text);
                vms.Zoom = float.Parse(ZoomTbx.Text);
                vms.EyeXRotDeg = float.Parse(ERXTbx.Text);
                vms.EyeYRotDeg = float.Parse(ERYTbx.Text);
                vms.EyeZRotDeg = float.Parse(ERZTbx.Text);
                vms.ObjXRotDeg = float.Parse(ORXTbx.Text);
                vms.ObjYRotDeg = float.Parse(ORYTbx.Text);
                vms.ObjZRotDeg = float.Parse(ORZTbx.Text);
            }
            catch
            {
                MessageBox.Show("Invalid value");
                return;
            }
            ViewMatrix = vms;
            mGlControl.Invalidate();
        }

        private void mGlControl_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the resolution boxes matching the GL control's actual size, so they show the
            // real size after docking or resizing.
            ResolutionWidthTbx.Text = mGlControl.Width.ToString();
            ResolutionHeightTbx.Text = mGlControl.Height.ToString();
        }

        private void ResolutionSetBtn_Click(object sender, EventArgs e)
        {
            int w = 0, h = 0;
            try
            {
                w = int.Parse(ResolutionWidthTbx.Text);
                h = int.Parse(ResolutionHeightTbx.Text);
            }
            catch
            {
                MessageBox.Show("Invalid value");
                return;
            }
            // A zero in either box means "fill the parent": 0 × 480 docks with Fill, while 640 ×
            // 480 sets that size and clears docking.
            if (w != 0 && h != 0)
            {
                this.Size = new System.Drawing.Size(w, h);
                this.Dock = DockStyle.None;
            }
            else
            {
                this.Dock = DockStyle.Fill;
            }
        }

        private void TextureImageChannelCbx_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 while the item list is empty, for example right after
            // Items.Clear, and that state is ignored.
            if (TextureImageChannelCbx.SelectedIndex < 0)
                return;
            Auxiliary2DType newitca = GetTextureImageChannel();
            // The model is rebuilt only when the mapped channel actually changes.
            if (TextureImageChannel != newitca)
            {
                m_TextureImageChannel = newitca;
                Update3DModel();
            }
        }

        private void RotateAngle_CheckedChanged(object sender, EventArgs e)
        {
            // The view is rebuilt from a fresh struct, so every field other than Zoom and
            // ObjZRotDeg takes the struct default. Holding Shift keeps the default zoom instead of
            // 0.3 × m_DeviceFOV.
            ViewMatrixStruct vms = new ViewMatrixStruct();
            if (!(ModifierKeys == Keys.Shift))
                vms.Zoom = m_DeviceFOV * 0.3f;
            // This handler also fires on uncheck; if neither preset button is checked, ObjZRotDeg
            // keeps its default.
            if (RotateAngle1Rtb.Checked)
            {
                vms.ObjZRotDeg = 45;
            }
            else if (RotateAngle2Rtb.Checked)
            {
                vms.ObjZRotDeg = -45;
            }
            ViewMatrix = vms;
            mGlControl.Invalidate();
        }

        void UpdateTextureImageChannels()
        {
            // One base channel, plus one for a white auxiliary image and three for an RGB one:
            // both present gives 5, RGB only gives 4, white only gives 2.
            int channelNumber = 1;
            bool hasAuxiliaryWhite = LastDisplayDataInfo.HasAuxiliaryWhiteImage;
            bool hasAuxiliaryRGB = LastDisplayDataInfo.HasAuxiliaryRGBImage;
            if (hasAuxiliaryWhite)
                channelNumber++;
            if (hasAuxiliaryRGB)
                channelNumber += 3;
            if (channelNumber != LastTextureImageChannelNumber)
            {
                // Invoke runs the list rebuild synchronously on the control's UI thread, because
                // Items and SelectedIndex belong to the combo box.
                this.Invoke(new Action(() =>
                {
                    TextureImageChannelCbx.Items.Clear();
                    for (int i = 1; i <= channelNumber; i++)
                        TextureImageChannelCbx.Items.Add((i).ToString());
                    // When LastTextureImageChannelNumber is 0, the first entry is selected;
                    // otherwise the last entry is.
                    TextureImageChannelCbx.SelectedIndex = LastTextureImageChannelNumber != 0 ? TextureImageChannelCbx.Items.Count - 1 : 0;
                }));
            }
            // Re-derives the enum channel from whatever selection the combo box now holds.
            m_TextureImageChannel = GetTextureImageChannel();
        }

        void SetTextureImageChannel()
        {
            this.Invoke(new Action(() =>
            {
                int texChann = (int)m_TextureImageChannel;
                int forceIndex = texChann;
                bool hasAuxiliaryWhite = LastDisplayDataInfo.HasAuxiliaryWhiteImage;
                bool hasAuxiliaryRGB = LastDisplayDataInfo.HasAuxiliaryRGBImage;
                // Inverse of GetTextureImageChannel: with RGB but no white image, the enum has a
                // slot with no combo entry, so enum values above 0 shift down by one. Enum value 3
                // becomes index 2.
                if (!hasAuxiliaryWhite && hasAuxiliaryRGB && texChann > 0)
                {
                    forceIndex -= 1;
                }
                // An index past the end of the list falls back to the first entry.
                if (forceIndex > TextureImageChannelCbx.Items.Count - 1)
                    forceIndex = 0;
                TextureImageChannelCbx.SelectedIndex = forceIndex;
            }));
        }

        Auxiliary2DType GetTextureImageChannel()
        {
            bool hasAuxiliaryWhite = LastDisplayDataInfo.HasAuxiliaryWhiteImage;
            bool hasAuxiliaryRGB = LastDisplayDataInfo.HasAuxiliaryRGBImage;
            int foreIndex = TextureImageChannelCbx.SelectedIndex;
            // With RGB but no white image, combo indices above 0 shift up by one to skip the white
            // slot: index 2 becomes enum value 3, and index 0 stays 0.
            if (!hasAuxiliaryWhite && hasAuxiliaryRGB && TextureImageChannelCbx.SelectedIndex > 0)
                foreIndex += 1;
            return (Auxiliary2DType)foreIndex;
        }

        #region Langauge
        public void SetLanguage(String lan)
        {
            // Any code other than the two supported ones becomes en-us. BuildLanguage builds no
            // en-us table, so Translate returns each English key unchanged.
            if (lan != "zh-cn" && lan != "en-us")
                lan = "en-us";
            mLanguage = lan;
            ApplyLanguage();
        }
        private void ApplyLanguage()
        {
            // The English texts passed to Translate double as dictionary keys, so a key changed
            // here needs the same change in the translation arrays.
            SettingsExpandBtn.Text = Translate("Expand / Collapse Setting");
            tabPage1.Text = Translate("Color");
            ColorDepthRangeGb.Text = Translate("Color Depth Range");
            MinLbl.Text = Translate("Min:");
            MaxLbl.Text = Translate("Max:");
            SetRangeBtn.Text = Translate("Apply");
            ColorsGb.Text = Translate("Colors");
            BackgroundLbl.Text = Translate("Background");
            TooLowLbl.Text = Translate("Too Low");
            Stop0Lbl.Text = Translate("Stop 0 (min)");
            Stop1Lbl.Text = Translate("Stop 1");
            Stop2Lbl.Text = Translate("Stop 2");
            Stop3Lbl.Text = Translate("Stop 3");
            Stop4Lbl.Text = Translate("Stop 4");
            Stop5Lbl.Text = Translate("Stop 5");
            TooHighLbl.Text = Translate("Too High");
            tabPage2.Text = Translate("Render");
            TextureModeGb.Text = Translate("Texture Mode");
            TextureColorDepthRbt.Text = Translate("Ht.");
            TextureMixedRbt.Text = Translate("Mix");
            TextureGrayRbt.Text = Translate("Gray");
            ChannelLbl.Text = Translate("Chann.");
            PolygonGb.Text = Translate("Polygon");
            PolygonPointRbt.Text = Translate("Pnt.");
            PolygonLineRbt.Text = Translate("Line");
            PolygonFillRbt.Text = Translate("Fill");
            UseNormCkb.Text = Translate("Use Norm Vect.");
            SpecularReflectionCkb.Text = Translate("Specular Reflection");
            TransparentBGCkb.Text = Translate("Transparent BG Snapshot");
            EnableDisplayFilterCkb.Text = Translate("Enable Display Filter");
            PLSizeLbl.Text = Translate("P/L Size:");
            SetSizeBtn.Text = Translate("Set");
            ResolutionGbp.Text = Translate("Resolution");
            ResolutionSetBtn.Text = Translate("Set");
            tabPage3.Text = Translate("View");
            RotationGbp.Text = Translate("Rotation");
            ViewGb.Text = Translate("View Angle");
            RotationOffRbt.Text = Translate("Off");
            SpdLbl.Text = Translate("Spd");
            AmpLbl.Text = Translate("Amp");
            ViewAndPoseMatrixGb.Text = Translate("View and Pose Matrix");
            SetViewAndPoseBtn.Text = Translate("Set");
        }
        private string Translate(string key)
        {
            return Translate(key, mLanguage);
        }
        private string Translate(string key, string lan)
        {
            // A null language, an unknown language or a missing key all return the key itself, so
            // untranslated labels fall back to English.
            string value = key;
            if (lan == null)
                return value;
            if (mLanguageDictionary.ContainsKey(lan))
            {
                Dictionary<string, string> dic = mLanguageDictionary[lan];
                if (dic.ContainsKey(key))
                {
                    value = dic[key];
                }
            }
            return value;
        }
        private void BuildLanguage()
        {
            mLanguageDictionary = new Dictionary<string, Dictionary<string, string>>();
            // langKeys and langValues are parallel arrays, and each language code pairs with the
            // array at the same index.
            string[] langKeys = new string[] { "zh-cn" };
            string[][] langValues = new string[][] { zh_cnLan };
            for (int li = 0; li < langKeys.Length; li++)
            {
                string lan = langKeys[li];
                string[] currLanValues = langValues[li];
                Dictionary<string, string> currDic = new Dictionary<string, string>();
                // Each language array alternates key and value. The bound Length - 1 drops a
                // trailing unpaired entry, and a repeated key keeps its first value, so an array
                // of five strings yields at most two entries.
                for (int i = 0; i < currLanValues.Length - 1; i += 2)
                {
                    string key = currLanValues[i];
                    string value = currLanValues[i + 1];
                    if (!currDic.ContainsKey(key))
                        currDic.Add(key, value);
                }
                mLanguageDictionary.Add(lan, currDic);
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // components holds designer-created resources; they are disposed only when disposing
            // is true, before the base class releases its own.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
