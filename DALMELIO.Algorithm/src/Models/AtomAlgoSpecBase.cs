/*
 * Algorithm atom that judges its numeric outputs against tolerances and publishes the combined
 * verdict as a boolean OperatorRunResult output. Subclasses declare the outputs to judge through
 * OperatorRunResuItConfigs, and the setting holds the matching configs. Those configs are created
 * by InitOperatorRunResultConfigItems or brought into line by a sync step.
 * CalculateOperatorRunResult reads each output by name, stores numeric values in the config's
 * measured reference, checks lower <= value <= upper, ANDs the verdicts and writes the result to
 * the output. SetOperatorItemEnable_OnlyInputNames chooses which configs take part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.Models
{
    public abstract class AtomAlgoSpecBase : AtomAlgoBase, IAtomCanCalculateOperatorRunResult
    {
        #region Seg

        public const string SegOperatorRunResult = "OperatorRunResult";

        public const string SegOperatorRunResultDisplayName = "OperatorRunResult";

        #endregion

        /// <summary>
        /// Declared outputs, matched to setting configs by OutputName against config Name.
        /// </summary>
        public abstract List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get;  }

        protected string SegOperatorRunResultItemPrefix { get; private set; }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            this.AddOutputItem(SegOperatorRunResult, true, typeof(bool), SegOperatorRunResultDisplayName, false);
        }

        public AtomAlgoSpecBase()
        {
            // Every "Atom" in the type name is removed. A type named BlobAtom gives the prefix
            // "Atom.Blob.OperatorResult.", which is then used as a display-name key.
            SegOperatorRunResultItemPrefix = $"Atom.{GetType().Name.Replace("Atom","")}.OperatorResult.";
        }

        public override void ClearOutputItems()
        {
            // Enumerates a copy so that removing items does not alter the collection being
            // iterated; only the OperatorRunResult output survives.
            foreach (var item in this._outputItems.Items.ToList())
            {
                if (item.Name != SegOperatorRunResult)
                    this.RemoveOutputItem(item.Id);
            }
        }

        public void SetOperatorItemEnable_OnlyInputNames(List<string> ItemNames,string groupNmae= "",List<string> ExceptNames=null)
        {
            // The steps run in this order: every config is excluded, ExceptNames are re-included
            // regardless of group, and then the first config matching each listed name in the
            // given group is included. For example, ItemNames ["Width"] with group "" counts Width
            // in the empty group plus any excepted names.
            var c = (Setting as AtomAlgoSettingSpecBase).OperatorRunResuItConfigs;

            //全设为false
            c.Foreach(x => x.IsNumber = false);

            //固定设为true
            if(ExceptNames!=null)
            c.Foreach(x => 
            {
                if (ExceptNames.Contains(x.Name))
                        x.IsNumber = true;
            });


            foreach (string name  in ItemNames)
            {
                var findItem = c.FirstOrDefault(x => x.Name == name && x.GroupName == groupNmae);
                if (findItem != null)
                {
                    findItem.IsNumber = true;
                }
            }
        }


        protected void AddOperatorRunResultConfigItem(OperatorRunResultItemInput item)
        {
            var setting = Setting as AtomAlgoSettingSpecBase;
            // When the setting is not an AtomAlgoSettingSpecBase the add is skipped. Otherwise the
            // display name is the prefix plus the output name, such as
            // "Atom.Blob.OperatorResult.Width".
            setting?.AddOperatorRunResuItConfig(item, SegOperatorRunResultItemPrefix + item.OutputName);
        }

        /// <summary>
        /// Rebuilds the configs from scratch, so earlier tolerances and flags are lost. The setting
        /// must be an AtomAlgoSettingSpecBase.
        /// </summary>
        protected void InitOperatorRunResultConfigItems()
        {
            (Setting as AtomAlgoSettingSpecBase).ClearOperatorRunResuItConfigs();
            foreach (var item in OperatorRunResuItConfigs)
            {
                AddOperatorRunResultConfigItem(item);
            }
        }

        /// <summary>
        /// Both lists are gathered before any change. Configs with no declared output are removed,
        /// and declared outputs with no config are appended with default bounds. Configs that
        /// already match keep their tolerances and flags.
        /// </summary>
        private void SyncOperatorRunResultConfigItems()
        {
            var setting = Setting as AtomAlgoSettingSpecBase;
            var configInputs = new List<OperatorRunResultItemInput>();

            var deleteNames = new List<string>();

            foreach (var item in OperatorRunResuItConfigs)
            {
                if (!setting.OperatorRunResuItConfigs.Exists(x => x.Name == item.OutputName))
                {
                    configInputs.Add(item);
                }
            }

            foreach (var item in setting.OperatorRunResuItConfigs)
            {
                if (!OperatorRunResuItConfigs.Exists(x => x.OutputName == item.Name))
                {
                    deleteNames.Add(item.Name);
                }
            }

            foreach(var name in deleteNames)
            {
                setting.RemoveOperatorRunResuItConfig(name);
            }

            foreach (var item in configInputs)
            {
                AddOperatorRunResultConfigItem(item);
            }
        }

        public bool CalculateOperatorRunResult()
        {
            try
            {
                var setting = Setting as AtomAlgoSettingSpecBase;

                if (setting != null)
                {
                    // A sync runs when the counts differ or a declared output has no config of
                    // the same name.
                    if (setting.OperatorRunResuItConfigs.Count != this.OperatorRunResuItConfigs.Count
                        || this.OperatorRunResuItConfigs.Exists(x => !setting.OperatorRunResuItConfigs.Exists(y => y.Name == x.OutputName)))
                    {
                        SyncOperatorRunResultConfigItems();
                    }

                    var result = true;

                    foreach (var config in setting.OperatorRunResuItConfigs)
                    {
                        // Uncounted configs pass and are skipped entirely, so they never affect
                        // the combined result.
                        if (!config.IsNumber)
                        {
                            config.JudgementResult = true;
                            continue;
                        }

                        // A missing or null output value fails this config.
                        var currentResult = OutputItems.GetValueByName(config.Name);
                        if (currentResult != null)
                        {
                            var type = currentResult.GetType();
                            if (type == typeof(short) || type == typeof(int) || type == typeof(long))
                            {
                                // Integer outputs are stored as double so the tolerance check
                                // below can judge them.
                                config.MeasuredValue.CustomValue = Convert.ToDouble(currentResult);
                            }
                            else if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                            {
                                // Outputs of other types, such as bool or string, leave the
                                // measured reference as it was and are judged on that.
                                config.MeasuredValue.CustomValue = Convert.ToDouble(currentResult);
                            }

                            // Unjudged configs still get their measured value updated, but they
                            // pass without affecting the combined result.
                            if (!config.EnabledForJudgement)
                            {
                                config.JudgementResult = true;
                                continue;
                            }

                            // Each value may come from a linked reference or from its literal
                            // CustomValue.
                            var measureValue = setting.GetReferencedDataOrCustomValue(config.MeasuredValue);
                            var upperTolValue = setting.GetReferencedDataOrCustomValue(config.UpperToleranceValue);
                            var lowerTolValue = setting.GetReferencedDataOrCustomValue(config.DownToleranceValue);

                            // Bounds are inclusive: measured 5.0 with bounds 1..5 passes, and
                            // 5.0001 fails. If any of the three values is not a double, the config
                            // fails.
                            if (measureValue is double && upperTolValue is double && lowerTolValue is double)
                            {
                                var measureValue_ = (double)measureValue;
                                var upperTolValue_ = (double)upperTolValue;
                                var lowerTolValue_ =(double)lowerTolValue;
                                config.JudgementResult = measureValue_ >= lowerTolValue_ && measureValue_ <= upperTolValue_;
                            }
                            else
                            {
                                config.JudgementResult = false;
                            }
                        }
                        else
                        {
                            config.JudgementResult = false;
                        }

                        result &= config.JudgementResult;
                    }

                    // The verdict output is re-added when it has been removed, by running the add
                    // through ServiceManager.MainDispatcher before the value is written.
                    if (this.OutputItems.GetItemByName(SegOperatorRunResult) == null)
                    {
                        ServiceManager.MainDispatcher.Invoke(() =>
                        {
                            base.AddOutputItem(SegOperatorRunResult, true, typeof(bool), SegOperatorRunResultDisplayName, false);
                        });
                    }

                    // With no configs, or only skipped ones, the result stays true.
                    this.ChangeOutputValueByName(SegOperatorRunResult, result);
                    return result;
                }
                else
                {
                    // Without a spec setting the verdict is false and the output is not touched.
                    return false;
                }
            }
            catch (Exception)
            {
                // Any exception yields false and leaves the OperatorRunResult output unchanged.
                return false;
            }
        }
    }
}
