/*
 * Shows one exposure ROI's stored values, passes auto-HDR results from frame data into the UI, and
 * switches the display language of the settings control. Frame info given to
 * UpdateUIAccordingtoFrameInfo is kept in shared fields; a polling loop in AutoHDRUIUpdateThreadFn
 * posts it to the UI thread every 100 ms, and the apply button later copies the shown values into
 * the manual exposure controls. SetLanguage records the previous language and calls ApplyLanguage,
 * which relabels the controls through Translate using the dictionaries built by BuildLanguage, so
 * BuildLanguage must run before any translation. SetExpertSetting asks the device to fit expert
 * parameters and narrows the height range when that fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BraveTro;

namespace EvveLin
{
	public partial class MPSettingModule : UserControl
	{
		/// <summary>
		/// Copies the ROI at m_CurIndex from the mirrored expert settings into the ROI editing
		/// controls. m_CurIndex must be a valid index into ExpROIs, or the array access throws.
		/// </summary>
		private void UpdateExpertExpROISettingsUIAccordingtoIndexChange()
		{
			// The flag is raised before any control is written and lowered only at the end. Code
			// that reads it can tell these programmatic changes apart from user edits. An
			// exception partway through would leave it raised.
			this.InUpdatExpROISettingsUI = true;
			ExpROIShapeType shapeType = this.m_MirroredSettings.ExpertSettings.ExpROIs[this.m_CurIndex].shapeType;
			// The combo box item order must match the numeric values of ExpROIShapeType, because
			// the enum is cast straight to an index.
			this.ExpROIShapeCbx.SelectedIndex = (int)shapeType;
			ushort expROIXCenter = this.m_MirroredSettings.ExpertSettings.ExpROIs[this.m_CurIndex].ExpROIXCenter;
			ushort expROIYCenter = this.m_MirroredSettings.ExpertSettings.ExpROIs[this.m_CurIndex].ExpROIYCenter;
			ushort expROIWidth = this.m_MirroredSettings.ExpertSettings.ExpROIs[this.m_CurIndex].ExpROIWidth;
			ushort expROIHeight = this.m_MirroredSettings.ExpertSettings.ExpROIs[this.m_CurIndex].ExpROIHeight;
			// Stored values above a control's MaxValue are clamped to it. For example, a stored
			// width of 5000 with MaxValue 4096 shows as 4096. No lower clamp is needed because a
			// ushort is never negative.
			this.XCenterMPInt.Value = ((expROIXCenter > this.XCenterMPInt.MaxValue) ? this.XCenterMPInt.MaxValue : ((int)expROIXCenter));
			this.YCenterMPInt.Value = ((expROIYCenter > this.YCenterMPInt.MaxValue) ? this.YCenterMPInt.MaxValue : ((int)expROIYCenter));
			this.WidthMPInt.Value = ((expROIWidth > this.WidthMPInt.MaxValue) ? this.WidthMPInt.MaxValue : ((int)expROIWidth));
			this.HeightMPInt.Value = ((expROIHeight > this.HeightMPInt.MaxValue) ? this.HeightMPInt.MaxValue : ((int)expROIHeight));
			byte isBase = this.m_MirroredSettings.ExpertSettings.ExpROIs[this.m_CurIndex].IsBase;
			// Only 1 and 0 are handled; any other byte leaves the checkbox in whatever state it
			// already had.
			if (isBase == 1)
			{
				this.ExpRoIIsBaseCkb.Checked = true;
			}
			else if (isBase == 0)
			{
				this.ExpRoIIsBaseCkb.Checked = false;
			}
			ExpROIPropertyType polarity = this.m_MirroredSettings.ExpertSettings.ExpROIs[this.m_CurIndex].Polarity;
			// Polarity values other than Positive and Negative leave both radio buttons as they
			// were.
			if (polarity == ExpROIPropertyType.Positive)
			{
				this.PositiveRBtn.Checked = true;
			}
			else if (polarity == ExpROIPropertyType.Negative)
			{
				this.NegativeRBtn.Checked = true;
			}
			this.InUpdatExpROISettingsUI = false;
		}

		/// <summary>
		/// Only records the result and raises the arrival flag; it touches no controls, so it can
		/// be called from a non-UI thread. The polling loop in AutoHDRUIUpdateThreadFn does the
		/// actual display.
		/// </summary>
		public void UpdateUIAccordingtoFrameInfo(HeadPackStructType FrameInfo)
		{
			this.NewAutoHDRResult = FrameInfo.AutoHDRResult;
			this.NewAutoHDRResultArrived = true;
		}

		/// <summary>
		/// Polling loop meant to run on a worker thread until AutoHDRUIUpdateThreadEn is cleared.
		/// The delegate built here runs on the UI thread through BeginInvoke. It reads
		/// NewAutoHDRResult when it executes, not when it is posted, so it shows whatever result is
		/// newest at that moment.
		/// </summary>
		private void AutoHDRUIUpdateThreadFn()
		{
			Action uiAction = delegate()
			{
				// A nonzero IsUsingAutoHDRResult means the frame carries a usable auto-HDR result;
				// otherwise every result field is blanked further down.
				if (this.NewAutoHDRResult.IsUsingAutoHDRResult != 0)
				{
					// ExposureNum decides how many of the three fields are live. With ExposureNum
					// 2, the 1st and 2nd fields show values and are enabled, and the 3rd is
					// disabled and set to NaN.
					if (this.NewAutoHDRResult.ExposureNum > 0)
					{
						// Clamps the intensity to the range 0.1 to 100: 150 shows as 100, 0.05 as
						// 0.1, and 42 as 42. The double literal is 0.1f widened to double, so a
						// value of exactly 0.1f passes through unchanged. A NaN fails both
						// comparisons and shows as 0.1.
						this.AutoHDRResult1stMPFloat.Value = ((this.NewAutoHDRResult.AutoHDR_ExposureIntensity3D_1st >= 0.10000000149011612) ? ((this.NewAutoHDRResult.AutoHDR_ExposureIntensity3D_1st <= 100f) ? this.NewAutoHDRResult.AutoHDR_ExposureIntensity3D_1st : 100f) : 0.1f);
						this.AutoHDRResult1stMPFloat.Enabled = true;
					}
					else
					{
						this.AutoHDRResult1stMPFloat.Enabled = false;
						this.AutoHDRResult1stMPFloat.Value = float.NaN;
					}
					if (this.NewAutoHDRResult.ExposureNum > 1)
					{
						// Same clamp from 0.1 to 100 as the first exposure, applied to the second
						// intensity.
						this.AutoHDRResult2ndMPFloat.Value = ((this.NewAutoHDRResult.AutoHDR_ExposureIntensity3D_2nd >= 0.10000000149011612) ? ((this.NewAutoHDRResult.AutoHDR_ExposureIntensity3D_2nd <= 100f) ? this.NewAutoHDRResult.AutoHDR_ExposureIntensity3D_2nd : 100f) : 0.1f);
						this.AutoHDRResult2ndMPFloat.Enabled = true;
					}
					else
					{
						this.AutoHDRResult2ndMPFloat.Enabled = false;
						this.AutoHDRResult2ndMPFloat.Value = float.NaN;
					}
					if (this.NewAutoHDRResult.ExposureNum > 2)
					{
						// Same clamp from 0.1 to 100 as the first exposure, applied to the third
						// intensity.
						this.AutoHDRResult3rdMPFloat.Value = ((this.NewAutoHDRResult.AutoHDR_ExposureIntensity3D_3rd >= 0.10000000149011612) ? ((this.NewAutoHDRResult.AutoHDR_ExposureIntensity3D_3rd <= 100f) ? this.NewAutoHDRResult.AutoHDR_ExposureIntensity3D_3rd : 100f) : 0.1f);
						this.AutoHDRResult3rdMPFloat.Enabled = true;
					}
					else
					{
						this.AutoHDRResult3rdMPFloat.Enabled = false;
						this.AutoHDRResult3rdMPFloat.Value = float.NaN;
					}
					this.AutoHDRResultScoreLbl.Text = this.NewAutoHDRResult.Score.ToString();
					// Keeps a copy of the result that was shown, so the apply button works from
					// the ExposureNum that matches the fields on screen and not from a newer
					// frame's.
					this.AutoHDRResultForApply = this.NewAutoHDRResult;
					this.AutoHDRApplyToManualBtn.Enabled = true;
					return;
				}
				// Without a usable result all three fields are disabled and blanked, the score
				// shows "-", and applying is disabled so stale values cannot be pushed into manual
				// settings.
				this.AutoHDRResult1stMPFloat.Enabled = false;
				this.AutoHDRResult1stMPFloat.Value = float.NaN;
				this.AutoHDRResult2ndMPFloat.Enabled = false;
				this.AutoHDRResult2ndMPFloat.Value = float.NaN;
				this.AutoHDRResult3rdMPFloat.Enabled = false;
				this.AutoHDRResult3rdMPFloat.Value = float.NaN;
				this.AutoHDRResultScoreLbl.Text = "-";
				this.AutoHDRApplyToManualBtn.Enabled = false;
			};
			// Clearing AutoHDRUIUpdateThreadEn ends the loop within about one 100 ms sleep.
			while (this.AutoHDRUIUpdateThreadEn)
			{
				// While the arrival flag is set, each pass posts one refresh. BeginInvoke returns
				// at once, so a slow UI does not block this thread.
				if (this.NewAutoHDRResultArrived)
				{
					try
					{
						// BeginInvoke throws when the control's window handle does not exist, for
						// example before it is shown or after it is destroyed. The empty catch
						// drops that pass, and the loop keeps polling.
						this.BeginInvoke(uiAction);
					}
					catch
					{
					}
				}
				Thread.Sleep(100);
			}
		}

		/// <summary>
		/// Copies the displayed, already clamped auto-HDR values into the manual 3D intensity
		/// fields, selects the matching exposure count, and then switches to manual exposure. It is
		/// only reachable while the apply button is enabled, which the UI refresh allows only when
		/// a usable result was shown.
		/// </summary>
		private void AutoHDRApplyToManualBtn_Click(object sender, EventArgs e)
		{
			// Each field is copied only if the stored result covered it. With ExposureNum 1, only
			// the 1st manual value changes and the 2nd and 3rd keep their earlier values.
			if (this.AutoHDRResultForApply.ExposureNum > 0)
			{
				this.ExposureI3D1stMPFloat.Value = this.AutoHDRResult1stMPFloat.Value;
			}
			if (this.AutoHDRResultForApply.ExposureNum > 1)
			{
				this.ExposureI3D2ndMPFloat.Value = this.AutoHDRResult2ndMPFloat.Value;
			}
			if (this.AutoHDRResultForApply.ExposureNum > 2)
			{
				this.ExposureI3D3rdMPFloat.Value = this.AutoHDRResult3rdMPFloat.Value;
			}
			// Counts of 3 and 2 map to triple and double exposure. Any other count, including 0 or
			// anything above 3, falls back to single exposure.
			if (this.AutoHDRResultForApply.ExposureNum == 3)
			{
				this.TripleExposureRbt.Checked = true;
			}
			else if (this.AutoHDRResultForApply.ExposureNum == 2)
			{
				this.DoubleExposureRbt.Checked = true;
			}
			else
			{
				this.SingleExposureRbt.Checked = true;
			}
			this.ExposureModeManualRbt.Checked = true;
		}

		/// <summary>
		/// Asks the device to work out expert-mode parameters for its current working mode,
		/// anti-noise level and height range, retrying with a narrower range. The range is first
		/// taken as is, then halved, then divided by five. For example, ZMin 100 and ZMax 400
		/// become 50 and 200, then 20 and 80. The first attempt that succeeds refreshes the expert
		/// settings UI. The scaled values are only passed to the call; the Device ZMin and ZMax
		/// properties are not assigned here.
		/// </summary>
		private void SetExpertSetting()
		{
			if (!this.Device.AutoSetExpertModeParam(this.Device.WorkingMode, (uint)this.Device.AntiNoiseLevel, this.Device.ZMin, this.Device.ZMax))
			{
				if (!this.Device.AutoSetExpertModeParam(this.Device.WorkingMode, (uint)this.Device.AntiNoiseLevel, this.Device.ZMin / 2f, this.Device.ZMax / 2f))
				{
					// Last attempt, at one fifth of the range; if it also fails, the user sees the
					// translated error and the expert UI is not refreshed.
					if (!this.Device.AutoSetExpertModeParam(this.Device.WorkingMode, (uint)this.Device.AntiNoiseLevel, this.Device.ZMin / 5f, this.Device.ZMax / 5f))
					{
						MessageBox.Show(this.Translate("Set SuperFast mode fail : Can't satisfy height range or anti-noise level."));
						return;
					}
					this.UpdateExpertSettingsUI();
					return;
				}
				else
				{
					this.UpdateExpertSettingsUI();
				}
			}
			else
			{
				this.UpdateExpertSettingsUI();
			}
		}

		/// <summary>
		/// Unchecks the eight normal working-mode radio buttons. The Super Fast and SDynamic expert
		/// radios are left untouched.
		/// </summary>
		private void ClearNomalModeRbt()
		{
			this.WorkingModeFastRbt.Checked = false;
			this.WorkingModeStandardRbt.Checked = false;
			this.WorkingModePreciseRbt.Checked = false;
			this.WorkingModeSuperPreciseRbt.Checked = false;
			this.WorkingModeWhiteRbt.Checked = false;
			this.WorkingModeBlackRbt.Checked = false;
			this.WorkingModeGridRbt.Checked = false;
			this.WorkingModeExposurePredictionRbt.Checked = false;
		}

		/// <summary>
		/// Repaints the whole panel on each scroll event, so its contents are redrawn at the new
		/// scroll position.
		/// </summary>
		private void MainPnl_Scroll(object sender, ScrollEventArgs e)
		{
			this.MainPnl.Refresh();
		}

		/// <summary>
		/// Only "zh-cn" and "en-us" are accepted; any other code, including null, becomes "en-us".
		/// The outgoing language is kept in m_LastLanguage before the switch so that ApplyLanguage
		/// can still recognise header text written in that language.
		/// </summary>
		public void SetLanguage(string lan)
		{
			if (lan != "zh-cn" && lan != "en-us")
			{
				lan = "en-us";
			}
			this.m_LastLanguage = this.m_Language;
			this.m_Language = lan;
			this.ApplyLanguage();
		}

		/// <summary>
		/// Sets the text of every listed label, button and setting item for m_Language. Each
		/// collapsible section is first rebuilt by its SetXxxPnl call with a flag that tells
		/// whether it is currently expanded.
		/// </summary>
		private void ApplyLanguage()
		{
			// A header counts as expanded when its text equals the " ▼ ..." key translated into
			// either the new or the previous language. After a switch the label still holds the
			// old language's text, so without the second comparison an expanded section would be
			// passed false.
			this.SetBasicPnl(this.BasicLbl.Text == this.Translate(" ▼ Basic") || this.BasicLbl.Text == this.Translate(" ▼ Basic", this.m_LastLanguage));
			this.WorkingModeLbl.Text = this.Translate(" ● Working Mode");
			this.WorkingModeFastRbt.Text = this.Translate("Fast");
			this.WorkingModeStandardRbt.Text = this.Translate("Standard");
			this.WorkingModePreciseRbt.Text = this.Translate("Precise");
			this.WorkingModeSuperPreciseRbt.Text = this.Translate("Super-Precise");
			this.WorkingModeWhiteRbt.Text = this.Translate("White");
			this.WorkingModeBlackRbt.Text = this.Translate("Black");
			this.WorkingModeGridRbt.Text = this.Translate("Grid");
			this.WorkingModeExposurePredictionRbt.Text = this.Translate("Exposure Prediction");
			this.ExpertLbl.Text = this.Translate("Expert:");
			this.WorkingModeSuperFastRbt.Text = this.Translate("Super Fast");
			this.WorkingModeSuperDynamicRbt.Text = this.Translate("SDynamic");
			this.ZMinMPFloat.LabelText = this.Translate("ZMin");
			this.ZMaxMPFloat.LabelText = this.Translate("ZMax");
			this.AntiNoiseMPInt.LabelText = this.Translate("AntiNoiseLevel");
			this.BinningLbl.Text = this.Translate(" ● Pixel Binning");
			this.BinningStateCkb.Text = this.Translate("Binning Enable");
			this.ROILbl.Text = this.Translate(" ● Region Of Interest");
			this.ROIX0MPInt.LabelText = this.Translate("X Start:");
			this.ROIY0MPInt.LabelText = this.Translate("Y Start:");
			this.ROIWidthMPInt.LabelText = this.Translate("Width:");
			this.ROIHeightMPInt.LabelText = this.Translate("Height:");
			this.LeftLbl.Text = this.Translate("← Left");
			this.RightLbl.Text = this.Translate("Right →");
			this.UpLbl.Text = this.Translate("← Up");
			this.DownLbl.Text = this.Translate("Down →");
			this.SmallLbl.Text = this.Translate("← Small");
			this.LargeLbl.Text = this.Translate("Large →");
			this.SmallLbl2.Text = this.Translate("← Small");
			this.LargeLbl2.Text = this.Translate("Large →");
			this.TriggerSourceLbl.Text = this.Translate(" ● Trigger Source");
			this.TriggerSourceSWRbt.Text = this.Translate("Software Trigger Only");
			this.TriggerSourceATRbt.Text = this.Translate("Keep Running(Auto Trigger)");
			this.TriggerSourceI0Rbt.Text = this.Translate("External Hard Trigger I(0)");
			this.TriggerSourceI1Rbt.Text = this.Translate("External Hard Trigger I(1)");
			this.SetMultiHeadPnl(this.MultiHeadLbl.Text == this.Translate(" ▼ Multi Head") || this.MultiHeadLbl.Text == this.Translate(" ▼ Multi Head", this.m_LastLanguage));
			this.ProjectionModeLbl.Text = this.Translate(" ● Projection Mode");
			this.Proj0EnableCbx.Text = this.Translate("Projector 0 Enable");
			this.Proj1EnableCbx.Text = this.Translate("Projector 1 Enable");
			this.Proj2EnableCbx.Text = this.Translate("Projector 2 Enable");
			this.Proj3EnableCbx.Text = this.Translate("Projector 3 Enable");
			this.MergeParametersLbl.Text = this.Translate(" ● Merge Parameters");
			this.MergeParameters0MPInt.LabelText = this.Translate("Param0:");
			this.MergeParameters1MPInt.LabelText = this.Translate("Param1:");
			this.MergeParameters2MPInt.LabelText = this.Translate("Param2:");
			this.MergeParameters3MPInt.LabelText = this.Translate("Param3:");
			this.MergeThresholdMPInt.LabelText = this.Translate("Th:");
			this.MergeNumberMPInt.LabelText = this.Translate("Num:");
			this.Param0LooseLbl.Text = this.Translate("← Loose");
			this.Param1LooseLbl.Text = this.Translate("← Loose");
			this.Param2LooseLbl.Text = this.Translate("← Loose");
			this.Param3LooseLbl.Text = this.Translate("← Loose");
			this.ThLooseLbl.Text = this.Translate("Loose →");
			this.NumLooseLbl.Text = this.Translate("← Loose");
			this.Param0TightLbl.Text = this.Translate("Tight →");
			this.Param1TightLbl.Text = this.Translate("Tight →");
			this.Param2TightLbl.Text = this.Translate("Tight →");
			this.Param3TightLbl.Text = this.Translate("Tight →");
			this.ThTightLbl.Text = this.Translate("← Tight");
			this.NumTightLbl.Text = this.Translate("Tight →");
			this.AdvancedSettingCb.Text = this.Translate("Professional Setting");
			this.SetExposurePnl(this.ExposureLbl.Text == this.Translate(" ▼ Exposure") || this.ExposureLbl.Text == this.Translate(" ▼ Exposure", this.m_LastLanguage));
			this.ExposureModeLbl.Text = this.Translate(" ● Exposure Mode");
			this.ExposureModeManualRbt.Text = this.Translate("Manual");
			this.ExposureModeManualRepeatRbt.Text = this.Translate("Manual Repeat");
			this.ExposureModeAutoNHDRRbt.Text = this.Translate("Auto NHDR");
			this.ExposureModeAutoPHDRRbt.Text = this.Translate("Auto PHDR");
			this.ExposureNumberLbl.Text = this.Translate(" ● Exposure Number");
			this.SingleExposureRbt.Text = this.Translate("Single Exposure");
			this.DoubleExposureRbt.Text = this.Translate("Double Exposure");
			this.TripleExposureRbt.Text = this.Translate("Triple Exposure");
			this.GainLbl.Text = this.Translate(" ● Gain");
			this.GainMPInt.LabelText = this.Translate("Gain");
			this.ExposureI3DLbl.Text = this.Translate(" ● 3D Exposure Intensity (Manual)");
			this.ExposureI3D1stMPFloat.LabelText = this.Translate("1st");
			this.ExposureI3D2ndMPFloat.LabelText = this.Translate("2nd");
			this.ExposureI3D3rdMPFloat.LabelText = this.Translate("3rd");
			this.ExposureI2DLbl.Text = this.Translate(" ● 2D Exposure Intensity");
			this.ExposureI2DMPFloat.LabelText = this.Translate("2D");
			this.MultiHeadVarLbl.Text = this.Translate(" ● Multi Head Exposure Variance");
			this.MultiHeadExpoVarModeLbl.Text = this.Translate("Mode");
			this.MultiHeadExpoVarRatioMPInt.LabelText = this.Translate("Ratio");
			this.MultiHeadExpoVarEnable.Text = this.Translate("Close");
			this.AutoHDRSettingLbl.Text = this.Translate(" ● Auto HDR Setting");
			this.AutoHDRPriorityMPInt.LabelText = this.Translate("Priority");
			this.CmpltLbl.Text = this.Translate("← Cmplt.");
			this.RptLbl.Text = this.Translate("Rpt. →");
			this.AutoPHDRQualityMPInt.LabelText = this.Translate("Quality");
			this.ForAutoPHDRLbl.Text = this.Translate("(For Auto PHDR)");
			this.LooseLbl.Text = this.Translate("← Loose");
			this.TightLbl.Text = this.Translate("Tight →");
			this.AutoHDRResultLbl.Text = this.Translate(" ● Auto HDR Result");
			this.AutoHDRResult1stMPFloat.LabelText = this.Translate("1st");
			this.AutoHDRResult2ndMPFloat.LabelText = this.Translate("2nd");
			this.AutoHDRResult3rdMPFloat.LabelText = this.Translate("3rd");
			this.ScoreLbl.Text = this.Translate("Score : ");
			this.AutoHDRApplyToManualBtn.Text = this.Translate("Apply to Manual");
			this.SetExternalExposurePnl(this.ExternalExposureLbl.Text == this.Translate(" ▼ External Exposure") || this.ExternalExposureLbl.Text == this.Translate(" ▼ External Exposure", this.m_LastLanguage));
			this.ExternalExposureEnableLbl.Text = this.Translate(" ● External Exposure Enable");
			this.AuxWhiteEnableCkb.Text = this.Translate("White Enable");
			this.AuxRGBEnableCkb.Text = this.Translate("RGB Enable");
			this.ExternalExposureTimeLbl.Text = this.Translate(" ● External Exposure Time (us)");
			this.ExtExpTimeWhiteMPInt.LabelText = this.Translate("White");
			this.ExtExpTimeRedMPInt.LabelText = this.Translate("Red");
			this.ExtExpTimeGreenMPInt.LabelText = this.Translate("Green");
			this.ExtExpTimeBlueMPInt.LabelText = this.Translate("Blue");
			this.ExternalExposureGainLbl.Text = this.Translate(" ● External Exposure Gain");
			this.ExtExpWhiteGainMPInt.LabelText = this.Translate("White");
			this.ExtExpRedGainMPInt.LabelText = this.Translate("Red");
			this.ExtExpGreenGainMPInt.LabelText = this.Translate("Green");
			this.ExtExpBlueGainMPInt.LabelText = this.Translate("Blue");
			this.SetReconstructionPnl(this.ReconstructionLbl.Text == this.Translate(" ▼ Reconstruction") || this.ReconstructionLbl.Text == this.Translate(" ▼ Reconstruction", this.m_LastLanguage));
			this.OverExposureFilterLbl.Text = this.Translate(" ● Over-Exposure Filter");
			this.OverExposureFilterAutoRbt.Text = this.Translate("Auto");
			this.OverExposureFilterManualRbt.Text = this.Translate("Manual");
			this.OverExposureFilterManualMPint.LabelText = this.Translate("Th:");
			this.ValidPointJudgementLbl.Text = this.Translate(" ● Valid Point Judgement");
			this.ValidPointTh0MPInt.LabelText = this.Translate("Th0:");
			this.ValidPointTh1MPInt.LabelText = this.Translate("Th1:");
			this.BurrRemovalTh0MPInt.LabelText = this.Translate("Th0:");
			this.BurrRemovalTh1MPInt.LabelText = this.Translate("Th1:");
			this.PreProcessLoopNumMPInt.LabelText = this.Translate("N:");
			this.PreProcessThMPInt.LabelText = this.Translate("Th:");
			this.LooseLbl2.Text = this.Translate("← Loose");
			this.TightLbl2.Text = this.Translate("Tight →");
			this.LooseLbl3.Text = this.Translate("← Loose");
			this.TightLbl3.Text = this.Translate("Tight →");
			this.LooseLbl4.Text = this.Translate("← Loose");
			this.TightLbl4.Text = this.Translate("Tight →");
			this.LooseLbl5.Text = this.Translate("← Loose");
			this.TightLbl5.Text = this.Translate("Tight →");
			this.LooseLbl6.Text = this.Translate("← Loose");
			this.TightLbl6.Text = this.Translate("Tight →");
			this.RLooseLbl.Text = this.Translate("Loose →");
			this.LTightLbl.Text = this.Translate("← Tight");
			this.BurrRemovalFilterLbl.Text = this.Translate(" ● Burr Removal Filter");
			this.PreProcessLbl.Text = this.Translate(" ● Pre-Process");
			this.SetPostProcessPnl(this.PostProcessLbl.Text == this.Translate(" ▼ Post-Process") || this.PostProcessLbl.Text == this.Translate(" ▼ Post-Process", this.m_LastLanguage));
			this.Data3DFormatLbl.Text = this.Translate(" ● 3D Data Format");
			this.DataOutModeFloatRbt.Text = this.Translate("Float Point Cloud");
			this.DataOutModeFixRbt.Text = this.Translate("Fix Point Cloud");
			this.DataOutModeZMapRbt.Text = this.Translate("Fix Z Map");
			this.DataOutModeZMapSimpleRbt.Text = this.Translate("Fix Z Map Simple");
			this.RTMatrixLbl.Text = this.Translate(" ● RT Matrix (unit: mm)");
			this.RTMatrixEnableCkb.Text = this.Translate("RT Matrix Enabled");
			this.SetbyParameterLbl.Text = this.Translate("Set by Parameter:");
			this.SetbyMatrixLbl.Text = this.Translate("Set by Matrix:");
			this.FixPointDataScaleLbl.Text = this.Translate(" ● Fix Point Data Scale (unit: mm)");
			this.X0PositionLbl.Text = this.Translate("X0 Position");
			this.Y0PositionLbl.Text = this.Translate("Y0 Position");
			this.Z0PositionLbl.Text = this.Translate("Z0 Position");
			this.XIncrementLbl.Text = this.Translate("X Increment");
			this.YIncrementLbl.Text = this.Translate("Y Increment");
			this.ZIncrementLbl.Text = this.Translate("Z Increment");
			this.RangeCheckLbl.Text = this.Translate(" ● Range Check (unit: mm)");
			this.RangeCheckEnableCkb.Text = this.Translate("Range Check Enabled");
			this.XMinLbl.Text = this.Translate("X Min");
			this.YMinLbl.Text = this.Translate("Y Min");
			this.ZMinLbl.Text = this.Translate("Z Min");
			this.XMaxLbl.Text = this.Translate("X Max");
			this.YMaxLbl.Text = this.Translate("Y Max");
			this.ZMaxLbl.Text = this.Translate("Z Max");
			this.IOPinValueLbl.Text = this.Translate(" ● I/O Pin Value");
			this.RefreshIOBtn.Text = this.Translate("Manual Refresh");
			this.ToogleO0Btn.Text = this.Translate("Toggle");
			this.ToogleO1Btn.Text = this.Translate("Toggle");
			this.OutputPin0SettingLbl.Text = this.Translate(" ● Output Pin 0 Setting");
			this.O0UserControlledRbt.Text = this.Translate("User Controlled");
			this.O0InitDoneRbt.Text = this.Translate("Special Function : Init. Done");
			this.O0UnderExposureRbt.Text = this.Translate("Special Function : During Exposure");
			this.O0BusyRbt.Text = this.Translate("Special Function : Busy");
			this.O0TriggerWRGBRbt.Text = this.Translate("Special Function : Trigger External Exposure");
			this.O0PolarityReversedCkb.Text = this.Translate("Polarity Reversed for Special Function");
			this.OutputPin1SettingLbl.Text = this.Translate(" ● Output Pin 1 Setting");
			this.O1UserControlledRbt.Text = this.Translate("User Controlled");
			this.O1InitDoneRbt.Text = this.Translate("Special Function : Init. Done");
			this.O1UnderExposureRbt.Text = this.Translate("Special Function : During Exposure");
			this.O1BusyRbt.Text = this.Translate("Special Function : Busy");
			this.O1TriggerWRGBRbt.Text = this.Translate("Special Function : Trigger External Exposure");
			this.O1PolarityReversedCkb.Text = this.Translate("Polarity Reversed for Special Function");
			this.HardwareTriggerPinSettingLbl.Text = this.Translate(" ● Hardware Trigger Pin Setting");
			this.HWTriggerDelayMPInt.LabelText = this.Translate("Delay:");
			this.DelayTimeHintLbl.Text = this.Translate("(delay time = value * 0.1ms)");
			this.HWTriggerPolarityReversedCkb.Text = this.Translate("Polarity Reversed");
			this.GeneralLbl.Text = this.Translate("  General");
			this.AutoSleepSettingLbl.Text = this.Translate(" ● Auto Sleep Setting (unit: ms)");
			this.AutoSleepEnableCkb.Text = this.Translate("Enable");
			this.AutoSleepDelayMPInt.LabelText = this.Translate("Delay:");
			this.CorrectDistortionSettingLbl.Text = this.Translate(" ● Correct Distortion Setting");
			this.CorrectDistortionEnableCb.Text = this.Translate("Enable");
			this.DefaultSettingLbl.Text = this.Translate(" ● Default Setting");
			this.SaveDefaultSettingsBtn.Text = this.Translate("Save as Default");
			this.LoadDefaultSettingsBtn.Text = this.Translate("Load Default");
			this.SetCorrectDistortionPnl(this.CorrectDistortionLbl.Text == this.Translate(" ▼ Correct Distortion Settings") || this.CorrectDistortionLbl.Text == this.Translate(" ▼ Correct Distortion Settings", this.m_LastLanguage));
			this.CorrectDistortionParamLbl.Text = this.Translate(" ● Correct Distortion Params");
			this.CorrectDistortionInfoLbl.Text = this.Translate(" * Correct Distortion can make data converges to a plane by calculating parameters");
			this.CorrectDistortionParamProj0Lbl.Text = this.Translate("Proj0");
			this.CorrectDistortionParamProj1Lbl.Text = this.Translate("Proj1");
			this.CorrectDistortionParamProj2Lbl.Text = this.Translate("Proj2");
			this.CorrectDistortionParamProj3Lbl.Text = this.Translate("Proj3");
			this.ReadCorrectDistortionParamBtn.Text = this.Translate("Read Correct Param");
			this.CorrectDistortionBtn.Text = this.Translate("Do Correct Distortion");
			this.CorrectDistortionFileLbl.Text = this.Translate(" ● Correct Distortion Param File");
			this.CorrectDistortionFileInfoLbl.Text = this.Translate(" * Save or load Correct Distortion Params File");
			this.SaveCorrectFileBtn.Text = this.Translate("Save Correct File");
			this.LoadCorrectFileBtn.Text = this.Translate("Load Correct File");
			this.SetExpertExposurePnl(this.ExpertExposureLbl.Text == this.Translate(" ▼ Exposure Settings") || this.ExpertExposureLbl.Text == this.Translate(" ▼ Exposure Settings", this.m_LastLanguage));
			this.ExpROIParamLbl.Text = this.Translate(" ● Exposure ROI Settings");
			this.ExpROIInfoLbl.Text = this.Translate(" * You can set exposure ROI regiom of the projector (based on projector coordinates)");
			this.ExpROIShapeLbl.Text = this.Translate("Shape:");
			this.ExpROINumMPInt.LabelText = this.Translate("Num:");
			this.ExpROIIndexMPInt.LabelText = this.Translate("Index:");
			this.ExpRoIIsBaseCkb.Text = this.Translate("Is Base");
			this.ExpROIPropertyLbl.Text = this.Translate("Property:");
			this.PositiveRBtn.Text = this.Translate("Positive");
			this.NegativeRBtn.Text = this.Translate("Negative");
			// The ROI X and Y labels take their keys from fields instead of literals, so which
			// text appears depends on what those fields hold when this runs.
			this.XCenterMPInt.LabelText = this.Translate(this.m_ExpROIXStr);
			this.YCenterMPInt.LabelText = this.Translate(this.m_ExpROIYStr);
			this.WidthMPInt.LabelText = this.Translate("Width:");
			this.HeightMPInt.LabelText = this.Translate("Height:");
			this.SuppressExposureSettingsLbl.Text = this.Translate(" ● Suppress Exposure Settings");
			this.SuppressExposureSettingsInfoLbl.Text = this.Translate(" * Enable the suppress Exposure params can improved 3D images after overexposure");
			this.SuppressExpo1EnableCkb.Text = this.Translate("Suppress 1");
			this.SuppressExpo2EnableCkb.Text = this.Translate("Suppress 2");
			this.SuppressExpo3EnableCkb.Text = this.Translate("Suppress 3");
			this.AutoHDRAdvanceSettingsLbl.Text = this.Translate(" ● Auto HDR Advance Settings Enable");
			this.AutoHDRAdvanceSettingsInfoLbl.Text = this.Translate(" * Auto HDR Advance Settings Enable");
			this.AutoHDRAdvanceSettingsEnableCkb.Text = this.Translate("Enable Auto HDR Advance Settings");
			this.DiffPrejudgePatternEnableLbl.Text = this.Translate(" ● Diff Prejudge Pattern Enable");
			this.DiffPrejudgePatternEnableInfoLbl.Text = this.Translate("Diff Prejudge Pattern Enable");
			this.DiffPrejudgePatternEnableCkb.Text = this.Translate("Enable Diff Prejudge Pattern");
			this.SetPrejudgePatternGainLbl.Text = this.Translate(" ● Prejudge Pattern Gain");
			this.SetPrejudgePatternGainInfoLbl.Text = this.Translate("Prejudge Pattern Gain");
			this.UseSameGainAs3DRatio.Text = this.Translate("Use Same Gain As 3D");
			this.ManualSetGainRatio.Text = this.Translate("Manual Set");
			this.PrejudgePatternGainMpIntSettingItem.LabelText = this.Translate("Gain");
			this.SetExpertFlipSettingsPnl(this.ExpertFlipSettingsLbl.Text == this.Translate(" ▼ Flip Settings") || this.ExpertFlipSettingsLbl.Text == this.Translate(" ▼ Flip Settings", this.m_LastLanguage));
			this.FlipSettingsLbl.Text = this.Translate(" ● Flip Settings");
			this.FlipSettingsInfoLbl.Text = this.Translate("Flip the direction of X or Y");
			this.SetXFlipCb.Text = this.Translate("X Flip");
			this.SetYFlipCb.Text = this.Translate("Y Flip");
			this.SetExpertOtherBasicSettingsPnl(this.ExpertOtherBasicSettingsLbl.Text == this.Translate(" ▼ Other Settings") || this.ExpertOtherBasicSettingsLbl.Text == this.Translate(" ▼ Other Settings", this.m_LastLanguage));
			this.AntilampFlickerModeLbl.Text = this.Translate(" ● Anti-lamp Flicker Mode");
			this.AntiLampFlickerInfoLbl.Text = this.Translate(" * Anti-lamp Flicker Mode, you can use it to reduce the interference of ambient light");
			this.AntilampFlickerLbl.Text = this.Translate("Anti-lamp Flicker Mode:");
			this.SetMonitorPostionLbl.Text = this.Translate(" ● MonitorPostion Settings");
			this.SetMonitorPostionInfoLbl.Text = this.Translate(" * Monitor postion params, you can use them to monitor the position of projectors");
			this.Pos0XLbl.Text = this.Translate("Pos0 X:");
			this.Pos0YLbl.Text = this.Translate("Pos0 Y:");
			this.Pos1XLbl.Text = this.Translate("Pos1 X:");
			this.Pos1YLbl.Text = this.Translate("Pos1 Y:");
			this.Pos2XLbl.Text = this.Translate("Pos2 X:");
			this.Pos2YLbl.Text = this.Translate("Pos2 Y:");
			this.Pos3XLbl.Text = this.Translate("Pos3 X:");
			this.Pos3YLbl.Text = this.Translate("Pos3 Y:");
			// Runs after all labels are set, so combo box contents are rebuilt for the new
			// language as well.
			this.InitComboBox();
			// The Chinese text has different widths, so two labels are shifted horizontally:
			// RptLbl sits at x 235 in Chinese and 260 otherwise, ForAutoPHDRLbl at 30 or 39. Their
			// vertical positions are kept.
			bool isChinese = this.m_Language == "zh-cn";
			this.RptLbl.Location = new Point(isChinese ? 235 : 260, this.RptLbl.Location.Y);
			this.ForAutoPHDRLbl.Location = new Point(isChinese ? 30 : 39, this.ForAutoPHDRLbl.Location.Y);
		}

		/// <summary>
		/// Translates into the current language; see the two-argument overload for the lookup
		/// rules.
		/// </summary>
		private string Translate(string key)
		{
			return this.Translate(key, this.m_Language);
		}

		/// <summary>
		/// Falls back to the key itself whenever no translation is found: a null language, a
		/// language with no dictionary, or a key missing from that dictionary all return the key
		/// unchanged. BuildLanguage registers only "zh-cn", so for "en-us" every key is returned as
		/// is and the English keys serve as the English text. m_LanguageDictionary must already be
		/// built, or the ContainsKey call throws.
		/// </summary>
		private string Translate(string key, string lan)
		{
			string result = key;
			if (lan == null)
			{
				return result;
			}
			if (this.m_LanguageDictionary.ContainsKey(lan))
			{
				Dictionary<string, string> dictionary = this.m_LanguageDictionary[lan];
				if (dictionary.ContainsKey(key))
				{
					result = dictionary[key];
				}
			}
			return result;
		}

		/// <summary>
		/// Builds m_LanguageDictionary from flat string tables, replacing any dictionary built
		/// before. The languages and languageTables arrays are matched by position, so the table at
		/// index i belongs to the language code at index i.
		/// </summary>
		private void BuildLanguage()
		{
            this.m_LanguageDictionary = new Dictionary<string, Dictionary<string, string>>();
            string[] languages = new string[] { "zh-cn" };
			string[][] languageTables = new string[][]
			{
                this.zh_cnLan
			};
			for (int i = 0; i < languages.Length; i++)
			{
				string key = languages[i];
				string[] table = languageTables[i];
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				// The table alternates key and value: even positions hold the English key and the
				// next position its translation. The bound Length - 1 drops a trailing unpaired
				// entry, so a five-entry table yields two pairs and ignores the fifth.
				for (int j = 0; j < table.Length - 1; j += 2)
				{
					string textKey = table[j];
					string value = table[j + 1];
					// When a key appears twice, the first pair wins and later ones are ignored
					// instead of throwing. For example, {"Fast", "A", "Fast", "B"} maps Fast to A.
					if (!dictionary.ContainsKey(textKey))
					{
						dictionary.Add(textKey, value);
					}
				}
				this.m_LanguageDictionary.Add(key, dictionary);
			}
		}

		/// <summary>
		/// Disposes the designer-created components container only during explicit disposal, not
		/// from a finalizer, and then lets the base control release its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
