/*
 * Holds helper types and the distortion-correction routine of the settings module.
 * CorrectDistortion snapshots Device.Settings, finds an exposure intensity for a target gray
 * level, asks whether to store the result in the device, runs the correction in SuperPrecise3D
 * mode, then measures multi-head error and shows its standard deviation. Each early failure writes
 * the snapshot back and refreshes the hold-state UI before returning; the final path also
 * refreshes MirroredSettings.
 */
using System;
using System.Windows.Forms;
using BraveTro;

namespace EvveLin
{
    public partial class MPSettingModule : UserControl
    {

        /// <summary>
        /// Receives the device hold state, passed Device.HoldState so the UI can reflect it after a
        /// correction attempt.
        /// </summary>
        public delegate void UpdateHoldStateUICallbackType(byte hold);

        private struct CorrectionParamStructType
        {
            public float[] CorrectionParam;
        }


        private class PanelNoScrollOnFocus : System.Windows.Forms.Panel
        {
            /// <summary>
            /// Returning the current scroll position instead of the child's location keeps the
            /// panel from jumping when a child gains focus.
            /// </summary>
            protected override System.Drawing.Point ScrollToControl(System.Windows.Forms.Control activeControl)
            {
                // 返回当前滚动位置
                return this.DisplayRectangle.Location;
            }
        }


        private void CorrectDistortion()
        {
            try
            {
             
                // Snapshot written back to the device on each return path below.
                SettingsStructType setting = this.Device.Settings;

                float expI;
                // expI is only used when this call returns true.
                if (!this.Device.GetExpIByTargetGray(out expI, (byte)200, (byte)10, 100))
                {
                    MessageBox.Show("获取曝光强度失败!");

                    Device.Settings = setting;
                    UpdateHoldStateUICallback(Device.HoldState);
                    return;
                }

                // The default is the second button, Cancel, so pressing Enter does not store the
                // parameters; SaveResult is true only on OK.
                var ButtonSelect = System.Windows.Forms.MessageBoxButtons.OKCancel;
                var MessageBoxResult = System.Windows.Forms.MessageBox.Show(
                    this.Translate("是否需要将畸变参数保存进设备?"),
                    this.Translate("提示"),
                    ButtonSelect,
                    System.Windows.Forms.MessageBoxIcon.Information,
                    System.Windows.Forms.MessageBoxDefaultButton.Button2
                );
                var SaveResult = MessageBoxResult == System.Windows.Forms.DialogResult.OK;
                if (!this.Device.CorrectDistortion(expI, WorkingModeType.SuperPrecise3D, SaveResult))
                {
                    MessageBox.Show("矫正畸变失败!");

                    Device.Settings = setting;
                    UpdateHoldStateUICallback(Device.HoldState);
                    return;
                }
                ManagedDataFrameFixZMapSimpleStruct zmap = default(ManagedDataFrameFixZMapSimpleStruct);
                double sigma = 0;
                if (this.Device.TestMultiHeadError(out zmap, out sigma, expI,
                    WorkingModeType.SuperPrecise3D))
                {
                    // Sigma is shown rounded to four decimals, for example 0.012345 displays as
                    // 0.0123.
                    MessageBox.Show("矫正畸变成功! 畸变标准差: " + Math.Round(sigma, 4));
                }
                else
                {
                    MessageBox.Show("矫正畸变失败!");
                }

                Device.Settings = setting;
                // MirroredSettings is refreshed from the device only on this path.
                MirroredSettings = Device.Settings;
                UpdateHoldStateUICallback(Device.HoldState);
               

            }
            catch (Exception ex)
            {
                MessageBox.Show("矫正畸变失败:" + ex.ToString());
            }
        }
    }
}
