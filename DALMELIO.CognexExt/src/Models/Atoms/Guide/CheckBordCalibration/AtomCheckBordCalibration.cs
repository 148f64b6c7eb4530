/*
 * Runs a checkerboard calibration inner atom on a referenced image. DoRun clones the referenced
 * image into the calibration input, then runs the calibration on a background task when called on
 * the UI thread, or inline otherwise. RunningStateChanged reports the start as (true, Reset) and
 * the end as (false, Success or Fail). CreateSetting, Clone and DoDeserialize each rebuild the
 * calibration file name from a translated prefix and the atom Id, so each instance uses its own
 * ".evrinex" file.
 */
using Cognex.VisionPro;
using System;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.UtilityService;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Infrastructure.Utilities;
using System.Windows;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Geometry;
using DALMELIO.Windows.Infrastructure;
using Cognex.VisionPro.CalibFix;
using System.Collections.Concurrent;
using DALMELIO.Models.Base;

namespace DALMELIO.CognexExt.Models.Atoms.Guide.CheckBordCalibration
{
    public class AtomCheckBordCalibration : AtomBase, IAtomCog
    {
        /// <summary>
        /// Typed alias of Setting, assigned in CreateSetting. Every other member relies on it being
        /// set.
        /// </summary>
        private AtomSettingCheckBordCalibration MySetting { get; set; }


        public override IAtom Clone()
        {
            var dst = new AtomCheckBordCalibration();
            base.DoClone(dst);
            (dst.Setting as AtomSettingCheckBordCalibration).CheckBordCalibration.Setting.CalibrationFileName = $"{TranslateHelper.Translate("InnerAtom.CheckBordCalibration.FileName")}" + "_" + dst.Id + ".evrinex";
            return dst;
        }

        public override bool Validate()
        {
            var refImageValidate = MySetting.ValidateRefItem(MySetting.RefImage.Item);
            if (!refImageValidate)
            {
                AppendBuildMessage("0x00460009", null, InfoType.Error);
            }

            // Both checks are stored in locals first, so each runs and reports its messages even
            // when the other fails.
            var calibValidate = MySetting.CheckBordCalibration.Validate();
            return base.Validate() && calibValidate && refImageValidate;
        }

        protected override void CreateSetting()
        {
            MySetting = new AtomSettingCheckBordCalibration();

            Setting = MySetting;

            MySetting.CheckBordCalibration.Setting.CalibrationFileName = $"{TranslateHelper.Translate("InnerAtom.CheckBordCalibration.FileName")}" + "_" + Id + ".evrinex";
        }
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // Rebuilds the Id-based name after base deserialization; for example, Id 3 gives
            // "<translated prefix>_3.evrinex".
            MySetting.CheckBordCalibration.Setting.CalibrationFileName = $"{TranslateHelper.Translate("InnerAtom.CheckBordCalibration.FileName")}" + "_" + Id + ".evrinex";
        }
        public event EventHandler<Tuple<bool, AtomStatus>> RunningStateChanged;


        protected override AtomStatus DoRun()
        {
            // Invoke is synchronous, so listeners see the Reset state before the image is read.
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                RunningStateChanged?.Invoke(this, new Tuple<bool, AtomStatus>(true, AtomStatus.Reset));
            });
            var refImage = MySetting.GetReferencedData(MySetting.RefImage) as ICogImage;
            if (refImage is not null )
            {
                // The calibration works on its own copy of the image, not on the upstream image
                // object.
                refImage = CogImageHelper.CloneImage(refImage);
                MySetting.CheckBordCalibration.Setting.InputImage = refImage;
                RunningStateChanged?.Invoke(this, new Tuple<bool, AtomStatus>(true, AtomStatus.Reset));

                // On the UI thread the calibration is handed to a task keyed by Id. DoRun then
                // falls through to base.DoRun without waiting, and the outcome arrives later
                // through Status and RunningStateChanged. Off the UI thread it runs inline and
                // returns Success or Fail directly.
                if (IsOnUiThread())
                {
                    var thread = ServiceManager.Instance.GetService<ITaskManagerFactory>().GetTaskManager("InnerAtom_CheckBordCalibration" + Id);
                    thread.StartNewTaskProxy("InnerAtom_CheckBordCalibration" + Id, () =>
                    {
                        RunCheckbordCalibration();
                    });
                }
                else
                {
                    if (!RunCheckbordCalibration())
                    {
                        return AtomStatus.Fail;
                    }  
                    else
                    {
                        return AtomStatus.Success;
                    }    
                }
            }
            else
            {
                // With no image of type ICogImage, the atom records this error code and fails
                // without running the calibration.
                SetErrorInfo("0x004307A1");
                return AtomStatus.Fail;
            }
            return base.DoRun();
        }

        /// <summary>
        /// Returns the calibration result. The finally block always raises the end event through
        /// the dispatcher, with Success or Fail taken from result.
        /// </summary>
        private bool RunCheckbordCalibration()
        {
            // Result is set to false when an exception is thrown, so the finally block then reports
            // Fail.
            var result = true;
            try
            {
                result = MySetting.CheckBordCalibration.Run(false);
                if (result)
                {
                    Status = AtomStatus.Success;
                }
                else
                {
                    // A failed run takes its error text from the calibration's "ErrorMessage"
                    // result item.
                    var message = MySetting.CheckBordCalibration.CommonResultItems.GetValueByName("ErrorMessage").ToString();
                    SetErrorInfo("0x00410900", message);
                    Status = AtomStatus.Fail;
                }
            }
            catch (Exception ex)
            {
                result = false;
                SetErrorInfo("0x00410901", ex.Message);
            }
            finally
            {
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    RunningStateChanged?.Invoke(this, new Tuple<bool, AtomStatus>(false, result ? AtomStatus.Success : AtomStatus.Fail));
                });
                
            }
            return result;
        }

        public bool IsOnUiThread()
        {
            // A missing dispatcher counts as not being on the UI thread, so the calibration then
            // runs inline.
            return ServiceManager.MainDispatcher?.CheckAccess() ?? false;
        }
     
    }
}
