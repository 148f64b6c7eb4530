/*
 * Merges several referenced FAIData lists into one output list, a map from each item name to its
 * pass or fail result, and an overall pass flag. CreateSetting registers the three outputs,
 * DoDeserialize keeps the FAI output typed as a list of FAIData after loading, and DoRun does the
 * merge. DoRun first resets all three outputs to empty or false, then walks the configured
 * references in order. Any of these ends the run as Errored with the reset outputs left in place:
 * an empty reference list, a missing reference, a reference that is not a list, or a name repeated
 * across lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis
{
    public class AtomResultDataConnection : AtomBase
    {
        public const string OutputName_FAI = "FAI";
        public const string OutputName_Rsult = "Result";
        public const string OutputName_Rsults = "Results";
        public AtomResultDataConnection()
        {
        }

        public override IAtom Clone()
        {
            AtomResultDataConnection atom = new AtomResultDataConnection();
            DoClone(atom);
            return atom;
        }

        protected override void CreateSetting()
        {
            AtomSettingResultDataConnection setting = new AtomSettingResultDataConnection();
            // FAI carries the merged list, Results maps each FAIData name to its JudgementResult,
            // and Result is the combined pass flag.
            AddOutputItem(OutputName_FAI, true, typeof(List<FAIData>));
            AddOutputItem(OutputName_Rsults, true, typeof(Dictionary<string, bool>));
            AddOutputItem(OutputName_Rsult, true, typeof(bool));
            this.Setting = setting;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            // A stored output item may carry a different type than the one CreateSetting
            // registered, so it is switched back to List<FAIData> after the base class has
            // restored it.
            IOutputItem itemFAI = this.OutputItems.GetItemByName(OutputName_FAI);
            if (itemFAI != null && itemFAI.Type != typeof(List<FAIData>))
            {
                itemFAI.ChangeType(typeof(List<FAIData>));
            }

        }

        protected override AtomStatus DoRun()
        {
            AtomSettingResultDataConnection setting = this.Setting as AtomSettingResultDataConnection;

            string languageString = "Success";
            bool result = true;
            Dictionary<string, bool> results = new Dictionary<string, bool>();
            List<FAIData> FAIList = new List<FAIData>();
            try
            {
                // The previous run's list is emptied in place before being replaced, so any holder
                // of that same list object also sees it empty.
                List<FAIData> FAIList_Out = this.OutputItems.GetValueByName(OutputName_FAI) as List<FAIData>;
                if (FAIList_Out != null)
                    FAIList_Out.Clear();

                List<string> results_Out = this.OutputItems.GetValueByName(OutputName_Rsults) as List<string>;
                if (results_Out != null)
                    results_Out.Clear();

                // Outputs are reset before any validation, so every error return below leaves an
                // empty list, an empty map and false instead of the previous run's values.
                OutputItems.SetValueByName(OutputName_FAI, new List<FAIData>());
                OutputItems.SetValueByName(OutputName_Rsults, new Dictionary<string, bool>());
                OutputItems.SetValueByName(OutputName_Rsult, false);

                // An empty reference list is treated as an error, not as a pass; the exception is
                // caught below and reported with code 0x00430123.
                if (setting.RefFAIList.Count == 0)
                {
                    throw new Exception(TranslateHelper.Translate("ResultDataAnalysis.ResultDataAnalysis.RefFAIListCountZeroError", true, false));
                }

                foreach (RefItemBase refItem in setting.RefFAIList)
                {
                    if (setting.GetReference(refItem) == null)
                    {
                        // The reported index is 1-based: a failure on the third reference reads
                        // "index : 3".
                        throw new Exception(TranslateHelper.Translate("ResultDataAnalysis.ResultDataAnalysis.FAIRefError", true, false) + " : index : " + (setting.RefFAIList.IndexOf(refItem) + 1).ToString());
                    }
                    var refData = setting.GetReferencedData(refItem);
                    refData.GetType();
                    if (refData is List<FAIData> targetCollection)
                    {
                        // Only compares names merged from earlier references against this list. A
                        // name repeated inside a single list is not caught here; it makes
                        // ToDictionary throw, and the catch below turns that into Errored.
                        var samevalueitem = FAIList.Where(a => targetCollection.Any(b => b.Name == a.Name));
                        if (samevalueitem.Any())
                        {
                            languageString = Translate("SameNameItembeenFound") + ": " + samevalueitem.First().Name;
                            SetErrorInfo("0x00430121", languageString);
                            results.Clear();
                            FAIList.Clear();
                            return AtomStatus.Errored;
                        }

                        FAIList.AddRange(targetCollection);
                        results.AddRange(targetCollection.ToDictionary(a => a.Name, a => a.JudgementResult));


                    }
                    else
                    {
                        languageString = this.Translate("ResultDataConnection_RefItemCannotConvert") ?? "";
                        SetErrorInfo("0x00430122", languageString);
                        results.Clear();
                        FAIList.Clear();
                        return AtomStatus.Errored;
                    }

                }
                // Result is true only when no entry judged false. For example, A=true from the
                // first reference and B=false from the second gives false. A referenced list with
                // no entries adds nothing, so references whose lists are all empty give true.
                result = !results.Values.Contains(false);
                OutputItems.SetValueByName(OutputName_FAI, FAIList);
                OutputItems.SetValueByName(OutputName_Rsults, results);
                OutputItems.SetValueByName(OutputName_Rsult, result);
                return AtomStatus.Completed;
            }
            catch (Exception ex)
            {
                // Any other failure, including the empty reference list and duplicate names within
                // one list, is reported with the full exception text.
                SetErrorInfo("0x00430123", ex.ToString());
                results.Clear();
                FAIList.Clear();
                return AtomStatus.Errored;
            }
        }
    }
}
