/*
 * Builds the ordered calibration steps for one main camera and its sub cameras, pairing each
 * expected command with an OK reply built from that command. The order is a start step, then
 * optional checkerboard steps, then one N-point step per translate and rotate move, then an
 * N-point end step and an end step. The main camera's assembly mode chooses which N-point command
 * is generated. The commands carry the placeholders "[X]", "[Y]" and "[R]" instead of values, and
 * "[N]" unless another n is passed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DALMELIO.Core;
using DALMELIO.Core.HandEye;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
    public static class CalibCommandBuilder
    {
        public static ObservableCollection<ICalibStep> GenerateCalibSteps(IMainCameraStand mainSite, List<ISubCameraStand> subSites, bool needDistortionCorrection, string n = "[N]", string g = "G")
        {
            // Step numbers start at 1 and increase by one per step with no gaps.
            int stepIndex = 1;
            var collection = new ObservableCollection<ICalibStep>();
            //添加 SC ,XX, 工位01 消息，以从第一个工位开始标定
            var step = new CalibStep(stepIndex++, CalibCommandBuilderHelper.GenerateStartCommand(n, g));
            // Every step's expected reply is the success form of its own command.
            step.SetReturnCommand(step.ReceivedCommand.ToReturnCommand(true));
            collection.Add(step);
            // With two sub cameras the checkerboard steps are 2 and 3 for the sub cameras and 4
            // for the main camera; when the flag is off, none are added.
            if (needDistortionCorrection)
            {
                //添加相机去畸变
                for (int i = 0; i < subSites.Count; i++)
                {
                    step = new CalibStep(stepIndex++, CalibCommandBuilderHelper.GenerateSubCameraCommand(n, subSites[i].Index.ToString(), "[X]", "[Y]", "[R]"), subSites[i]);
                    step.SetReturnCommand(step.ReceivedCommand.ToReturnCommand(true));
                    collection.Add(step);
                }
                step = new CalibStep(stepIndex++, CalibCommandBuilderHelper.GenerateMainCameraCheckerboardCommand(n, mainSite.Index.ToString(), "[X]", "[Y]", "[R]"), mainSite);
                step.SetReturnCommand(step.ReceivedCommand.ToReturnCommand(true));
                collection.Add(step);
            }

            int pNumber = 1;
            // One step per move, numbered P1 upward: with 9 translate and 3 rotate steps this
            // yields P1 to P12.
            for (int i = 0; i < mainSite.TranslateStepCount + mainSite.RotateStepCount; i++)
            {
                //添加P点位移命令
                string cmd = null;
                // There is no default branch, so an assembly mode not listed here leaves cmd null
                // when the step is created.
                switch (mainSite.AssemblyMode)
                {
                    case CameraAssemblyMode.Default:
                        cmd = CalibCommandBuilderHelper.GenerateMainCameraFixedNPointCommand(n, mainSite.Index.ToString(), pNumber.ToString(), "[X]", "[Y]", "[R]");
                        break;
                    case CameraAssemblyMode.Motion:
                        cmd = CalibCommandBuilderHelper.GenerateMainCameraMotionNPointCommand(n, mainSite.Index.ToString(), pNumber.ToString(), "[X]", "[Y]", "[R]");
                        break;
                    case CameraAssemblyMode.LocationFix_X:
                        cmd = CalibCommandBuilderHelper.GenerateMainCameraXNPointCommand(n, mainSite.Index.ToString(), pNumber.ToString(), "[X]", "[Y]", "[R]");
                        break;
                    case CameraAssemblyMode.LocationFix_Y:
                        cmd = CalibCommandBuilderHelper.GenerateMainCameraYNPointCommand(n, mainSite.Index.ToString(), pNumber.ToString(), "[X]", "[Y]", "[R]");
                        break;
                    case CameraAssemblyMode.LocationFix_R:
                        cmd = CalibCommandBuilderHelper.GenerateMainCameraOtherNoneNPointCommand(n, mainSite.Index.ToString(), pNumber.ToString(), "[X]", "[Y]", "[R]");
                        break;
                    case CameraAssemblyMode.LocationFix_XR:
                        cmd = CalibCommandBuilderHelper.GenerateMainCameraOtherXNPointCommand(n, mainSite.Index.ToString(), pNumber.ToString(), "[X]", "[Y]", "[R]");
                        break;
                    case CameraAssemblyMode.LocationFix_YR:
                        cmd = CalibCommandBuilderHelper.GenerateMainCameraOtherYNPointCommand(n, mainSite.Index.ToString(), pNumber.ToString(), "[X]", "[Y]", "[R]");
                        break;
                    case CameraAssemblyMode.LocationFix_XY:
                        cmd = CalibCommandBuilderHelper.GenerateMainCameraOtherXYNPointCommand(n, mainSite.Index.ToString(), pNumber.ToString(), "[X]", "[Y]", "[R]");
                        break;
                }
                step = new CalibStep(stepIndex++, cmd, mainSite);
                step.SetReturnCommand(step.ReceivedCommand.ToReturnCommand(true));
                collection.Add(step);
                pNumber++;

            }
            //添加P点结束命令
            step = new CalibStep(stepIndex++, CalibCommandBuilderHelper.GenerateMainCameraNPointEndCommand(n, mainSite.Index.ToString()), mainSite);
            step.SetReturnCommand(step.ReceivedCommand.ToReturnCommand(true));
            collection.Add(step);

            //添加 EC ,XX, OK 消息，以结束工位标定
            step = new CalibStep(stepIndex, CalibCommandBuilderHelper.GenerateEndCommand(n, g));
            step.SetReturnCommand(step.ReceivedCommand.ToReturnCommand(true));
            collection.Add(step);
            return collection;
        }
    }
}
