/*
 * Syncs the expert-mode part of the settings control with the connected device.
 * UpdateExpertSettingsUI checks firmware version and working mode to decide which expert controls
 * are visible. It then sizes the Z range editors from the device's ZMax, resets out-of-range ZMin,
 * ZMax or anti-noise values and passes any reset through SetExpertSetting before showing the
 * values.
 */
using System;
using BraveTro;
using System.Windows.Forms;

namespace EvveLin
{
    public partial class MPSettingModule : UserControl
    {
        /// <summary>
        /// Обновление настроек доступных в expert mode
        /// </summary>
        private void UpdateExpertSettingsUI()
        {
            if (Device == null) { return; }

            // The controls stay only if FW is at most 200 or at least 300, and also lies strictly
            // between 102.16 and 102.17, exceeds 102.18, or the device is in a super mode. FW 250
            // hides them; FW 150 keeps them; FW 102.17 in a normal mode hides them.
            if (!(Device.CurrentDeviceInfo.FWVersion <= 200 || Device.CurrentDeviceInfo.FWVersion >= 300)
                || !(Device.CurrentDeviceInfo.FWVersion > 102.16 && Device.CurrentDeviceInfo.FWVersion < 102.17
                || Device.CurrentDeviceInfo.FWVersion > 102.18 || Device.WorkingMode == WorkingModeType.SuperDynamic3D || Device.WorkingMode == WorkingModeType.SuperFast3D))
            {
                ExpertModeEnablePnl.Visible = false;
                WorkingModeSuperFastRbt.Visible = false;
                WorkingModeSuperDynamicRbt.Visible = false;
                ExpertSettingPnl.Visible = false;
                return;
            }
            else
            {
                ExpertModeEnablePnl.Visible = true;
            }
            // With ZMax 10, MinValue is -20 and TotalIndex is about 400, a span of four times
            // |ZMax| counted in 0.1 steps.
            ZMinMPFloat.MinValue = -Math.Abs(Device.CurrentDeviceInfo.ZMax) * 2;
            ZMinMPFloat.TotalIndex = (int)(Math.Abs(Device.CurrentDeviceInfo.ZMax) * 4 / 0.1);
            ZMaxMPFloat.MinValue = ZMinMPFloat.MinValue;
            ZMaxMPFloat.TotalIndex = ZMinMPFloat.TotalIndex;
            bool isNewSettings = false;
            // ZMin must lie within ±2|ZMax|. NaN fails every comparison, so it needs its own
            // check.
            if (Device.ZMin < ZMinMPFloat.MinValue || Device.ZMin > Math.Abs(ZMinMPFloat.MinValue) || Single.IsNaN(Device.ZMin))
            {
                Device.ZMin = -Math.Abs(Device.CurrentDeviceInfo.ZMax) / 2;
                isNewSettings = true;
            }
            if (Device.ZMax < ZMaxMPFloat.MinValue || Device.ZMax > Math.Abs(ZMaxMPFloat.MinValue) || Single.IsNaN(Device.ZMax))
            {
                Device.ZMax = Math.Abs(Device.CurrentDeviceInfo.ZMax) / 2;
                isNewSettings = true;
            }
            // Only 0 to 3 is accepted; anything else becomes 1.
            if (Device.AntiNoiseLevel > 3 || Device.AntiNoiseLevel < 0)
            {
                Device.AntiNoiseLevel = 1;
                isNewSettings = true;
            }
            if (isNewSettings) { SetExpertSetting(); }
            AntiNoiseMPInt.Value = Device.AntiNoiseLevel;
            ZMinMPFloat.Value = Device.ZMin;
            ZMaxMPFloat.Value = Device.ZMax;

            // Outside the two super modes, ExpertSettingPnl keeps whatever visibility it already
            // had.
            if(Device.WorkingMode != WorkingModeType.SuperDynamic3D && Device.WorkingMode != WorkingModeType.SuperFast3D)
            {
                return;
            }
            else
            {
                ExpertSettingPnl.Visible = true;
                WorkingModeSuperFastRbt.Visible = true;
                WorkingModeSuperDynamicRbt.Visible = true;
                ClearNomalModeRbt();
                return;
            }
        }

        /// <summary>
        /// Обновление UI для интенсивности подсветки
        /// </summary>
        public void UpdateExpIUISettings()
        {
            // Values above 100 are capped at 100; lower values pass through unchanged.
            ExposureI3D1stMPFloat.Value = Device.ExposureIntensity3D_1st <= 100 ? Device.ExposureIntensity3D_1st : 100;
            ExposureI3D2ndMPFloat.Value = Device.ExposureIntensity3D_2nd <= 100 ? Device.ExposureIntensity3D_2nd : 100;
            ExposureI3D3rdMPFloat.Value = Device.ExposureIntensity3D_3rd <= 100 ? Device.ExposureIntensity3D_3rd : 100;
            ExposureI2DMPFloat.Value = Device.ExposureIntensity2D <= 100 ? Device.ExposureIntensity2D : 100;
        }
        private void UpdateExpertSettingsVisible()
        {
            // Both panels are shown only for firmware below 200.
            bool temp = Device.CurrentDeviceInfo.FWVersion < 200 ? false : true;
            ExpertExposurePnl.Visible = !temp;
            ExpertOtherSettingsPnl.Visible = !temp;
        }

        /// <summary>
        /// Проверка возможности обновления настроек на устройстве
        /// </summary>
        /// <returns>Возвращает true, если возможно обновление</returns>
        private bool IsDeviceUpdateNeeded()
        {
            // Also returns false while InUpdateUI is set.
            return m_Device != null && m_Device.DeviceState != DeviceStateType.Disconnected && !InUpdateUI;
        }
    }
}
