/*
 * Repeating container. DoRun runs the child atoms once per pass and updates the 1-based
 * CurrentTimes and 0-based CurrentIndex outputs on each pass. It stops when the counted total is
 * reached, the LoopContinueFlag reference reads false, Stop is called, or a Break atom sets
 * IsBreakTriggered on the owner flow. Stop sets BreakByStopSingle, which both continuation checks
 * read and which DoRun clears at start and finish. Any pass whose children return something other
 * than Skip is recorded as an error, and that status becomes the loop's result.
 */
using System;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.AlgorithmCntr.Models.Atoms.ContainerAtoms
{
    public class AtomAlgoLogicLoop : ContainerAtomBase, IAtomStartStop, IAtom,IDiagramDesignItem, ILicenseData, IAtomImportExport
    {
        public const string SegOutputCurrentTimes = "CurrentTimes";
        public const string SegOutputCurrentTimesName = "Current Times";
        public const string SegOutputCurrentIndex = "CurrentIndex";
        public const string SegOutputCurrentIndexName = "Current Index";
        public const string SegOutputTotalTimes = "TotalTimes";
        public const string SegSegOutputTotalTimesName = "Total Times";
        /// <summary>
        /// Bounds used to clamp the referenced loop count when counting is enabled.
        /// </summary>
        public const int LoopMaxValue = 999;
        public const int LoopMinValue = 1;

        /// <summary>
        /// Set by Stop; read by IsContinueRunChild and canContinueLoop; cleared at the start and
        /// end of DoRun.
        /// </summary>
        private bool BreakByStopSingle { get;set; }

        public override IAtom Clone()
        {

            (Setting as ContainerAtomSettingBase).isOnClone = true;

            var atom = new AtomAlgoLogicLoop();
            DoClone(atom);

            var flowObject = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().CurrentPastTargetFlow;

            this.ExternCopyAtoms(atom, flowObject);

            (Setting as ContainerAtomSettingBase).isOnClone = false;
            return atom;
        }



        protected override void CreateSetting()
        {
            Setting = new AtomAlgoLogicLoopSetting(this);
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(SegOutputCurrentTimes, false, typeof(int), SegOutputCurrentTimesName);
            AddOutputItem(SegOutputTotalTimes, false, typeof(int), SegSegOutputTotalTimesName);

            AddOutputItem(SegOutputCurrentIndex, false, typeof(int), SegOutputCurrentIndexName);
        }

        /// <summary>
        /// Appended to, not replaced, by RunChildAtoms; nothing in this class resets it.
        /// </summary>
        public string errorMsg { get; set; }
        public override AtomStatus RunChildAtoms()
        {

            // The error text is prefixed with the pass number, read from the CurrentTimes output
            // set just before this call.
            var status = this.ExternRunAtoms(IsInteruptIfFailed,out var faildAtom,out string errMsg);
            if (errMsg != string.Empty)
            {
                var curTimes = (int)OutputItems.GetItemByName(SegOutputCurrentTimes).Value;
                errorMsg += $"error on loop {curTimes} :\n{errMsg}\n";
            }

            return status;
        }

      
        protected override AtomStatus DoRun()
        {
            try
            {
                var rootFlow = ServiceManager.Instance.GetService<IAlgoCntrFlowService>().GetOwnerFlow(this) as AlgoFlowTree;

                BreakByStopSingle = false;

                Status = AtomStatus.Running;
             
          
                var info = Setting as AtomAlgoLogicLoopSetting;
                // Without counting, 999 is used only in log text: passes then continue while
                // LoopContinueFlag is true, with no count limit.
                var totalTimes = LoopMaxValue;

                if (info.LoopNumberEnable)
                {
                   
                    // The referenced data must be a boxed int; the cast throws otherwise.
                    totalTimes = (int)(Setting as AtomAlgoLogicLoopSetting).GetReferencedData(info.LoopNumber);

                    // Clamped into 1..999, so a referenced 0 becomes 1 and 5000 becomes 999.
                    if (totalTimes > LoopMaxValue)
                    {
                        totalTimes = LoopMaxValue;
                    }
                    if (totalTimes < LoopMinValue)
                    {
                        totalTimes = LoopMinValue;
                    }

                    ChangeOutputValueByName(SegOutputTotalTimes, totalTimes);
                  
                }

                var currentTimes = 1;
                // Skip stands for "no error" here; it changes only when a pass returns another
                // status.
                var runResult = AtomStatus.Skip;
                var runningError = "";

                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.AlgorithmEditor, GetType().Name, Owner, $"Algo 循环开始");
                }
               
                // A do-while, so the children run at least once even if the continue flag is
                // already false.
                do
                {
                    Status = AtomStatus.Running;
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.AlgorithmEditor, GetType().Name, Owner, $"Algo 开始第{currentTimes}/{totalTimes}次循环");
                    }

                    // Child statuses are reset so each pass starts fresh.
                    AtomContainerObjectExtern.ExternResetChildAtomsStatus(this);
                    ChangeOutputValueByName(SegOutputCurrentTimes, currentTimes);
                    // For the third pass, CurrentTimes is 3 and CurrentIndex is 2.
                    ChangeOutputValueByName(SegOutputCurrentIndex, currentTimes - 1);
                    AtomStatus tempStatus = RunChildAtoms();
                    // The flag is cleared so a later loop doesn't stop at once. Leaving here also
                    // skips the error check for this pass.
                    if (rootFlow.IsBreakTriggered)
                    {
                        rootFlow.IsBreakTriggered = false;
                        break;
                    }
                    if (tempStatus != AtomStatus.Skip)
                    {
                        string errorMessages = $"Algo 第{currentTimes}/{totalTimes}次循环中出现错误; ";
                        
                        runningError += errorMessages;
                        RunningLog.WriteDebug(VPModule.AlgorithmEditor, GetType().Name, Owner, errorMessages);
                        // The last failing status wins, and a later successful pass does not clear
                        // it.
                        runResult = tempStatus;
                    }
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.AlgorithmEditor, GetType().Name, Owner, $"Algo 完成第{currentTimes}/{totalTimes}次循环");
                    }
                    currentTimes++;
                    // The counter is advanced before the check, so the value passed to
                    // canContinueLoop is total minus the next pass number.
                    Status = runResult;

                } while (canContinueLoop(totalTimes - currentTimes));

                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.AlgorithmEditor, GetType().Name, Owner, $"Algo 循环结束");
                }

                // All collected pass errors are reported together under one code.
                if (runResult != AtomStatus.Skip)
                {
                    SetErrorInfo("0x004301AC", runningError);
                }

                return runResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }finally
            {
                // Clearing here keeps a Stop from one run from ending the next run early.
                BreakByStopSingle = false;
            }
           
        }

        /// <summary>
        /// Checks only the stop request and LoopContinueFlag; the pass count plays no part. An
        /// exception while reading the flag is logged and treated as "stop".
        /// </summary>
        public bool IsContinueRunChild()
        {
            var info = Setting as AtomAlgoLogicLoopSetting;
            try
            {
              

                if (BreakByStopSingle )
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.AlgorithmEditor, Owner, $"Algo 由于点击了停止运行,中止运行循环内部工具");
                    }
                    return false;
                }
                if (!(bool)(Setting as AtomAlgoLogicLoopSetting).GetReferencedData(info.LoopContinueFlag))
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.AlgorithmEditor, Owner, $"Algo 循环标志位为fase,中止运行循环内部工具");
                    }
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                RunningLog.WriteError(VPModule.AlgorithmEditor,GetType().Name, Owner, "0x004301AC", e.ToString());
                return false;
            }

          
        }

        /// <summary>
        /// With counting enabled only the count matters, and LoopContinueFlag is not read.
        /// Otherwise the flag decides. Errors count as "stop".
        /// </summary>
        private bool canContinueLoop(int remainingLoopNum)
        {
            var info = Setting as AtomAlgoLogicLoopSetting;
            try
            {
        

                if (BreakByStopSingle)
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.AlgorithmEditor, Owner, $"Algo 由于点击了停止运行,循环将终止");
                    }
                    return false;
                }

                if (info.LoopNumberEnable)
                {
                    if (InstanceLogBase.IsDebugEnable && remainingLoopNum == 0)
                    {
                        RunningLog.WriteDebug(VPModule.AlgorithmEditor, Owner, $"Algo 循环次数到达,循环将终止");
                    }
                        // Trace for a total of 3: after pass 1 the value is 1, after pass 2 it is
                        // 0, and both continue; after pass 3 it is -1, which stops, giving exactly
                        // 3 passes.
                        return remainingLoopNum >= 0;
                }
                if (!(bool)(Setting as AtomAlgoLogicLoopSetting).GetReferencedData(info.LoopContinueFlag))
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.AlgorithmEditor, Owner, $"Algo 循环标志位为fase,循环将终止");
                    }
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
               RunningLog.WriteError(VPModule.AlgorithmEditor, GetType().Name, Owner, "0x004301AC", e.ToString());
                return false;
            }

         
        }

        

        /// <summary>
        /// Output repair runs first. Both references are then checked, so both messages can appear
        /// in one pass.
        /// </summary>
        public override bool Validate()
        {

            CleanValidateResult();

            //Output
            CheckOutputs();

            var refValidateResult = true;

            if (!Setting.ValidateRefItem((Setting as AtomAlgoLogicLoopSetting).LoopNumber))
            {
                AppendBuildMessage("0x004301A4", "", InfoType.Error);
                refValidateResult = false;
            }

            if (!Setting.ValidateRefItem((Setting as AtomAlgoLogicLoopSetting).LoopContinueFlag))
            {
                AppendBuildMessage("0x004301A5", "", InfoType.Error);
                refValidateResult = false;
            }
            // base.Validate is on the left, so it always runs even when a reference check failed.
            return base.Validate() && refValidateResult;
        }

        /// <summary>
        /// Output items named CurrentLoopNum and TotalLoopNum are removed if present, and the
        /// current outputs are added if missing. TotalTimes is added only when counting is enabled.
        /// Every change is made through the main dispatcher.
        /// </summary>
        private void CheckOutputs()
        {
            var segCurrentLoopNum = "CurrentLoopNum";
            var segTotalLoopNum = "TotalLoopNum";


            if (OutputItems.GetItemByName(segCurrentLoopNum) != null)
            {
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    RemoveOutputItemByName(segCurrentLoopNum);
                });
            }
            if (OutputItems.GetItemByName(segTotalLoopNum) != null)
            {
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    RemoveOutputItemByName(segTotalLoopNum);
                });
            }

            if (OutputItems.GetItemByName(SegOutputCurrentTimes) == null)
            {
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    AddOutputItem(SegOutputCurrentTimes, true, typeof(int), SegOutputCurrentTimesName);
                });
            }

            if (OutputItems.GetItemByName(SegOutputTotalTimes) == null && (Setting as AtomAlgoLogicLoopSetting).LoopNumberEnable)
            {
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    AddOutputItem(SegOutputTotalTimes, true, typeof(int), SegSegOutputTotalTimesName);
                });
            }

            if (OutputItems.GetItemByName(SegOutputCurrentIndex) == null)
            {
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    AddOutputItem(SegOutputCurrentIndex, true, typeof(int), SegOutputCurrentIndexName);
                });
            }
        }

        

        public override void Stop()
        {
            // The flag is set before base.Stop, so the loop's continuation checks see it from then
            // on.
            BreakByStopSingle = true;
            base.Stop();
        }





    }
}
