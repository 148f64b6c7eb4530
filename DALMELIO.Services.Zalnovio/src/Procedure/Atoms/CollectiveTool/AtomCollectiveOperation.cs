/*
 * Runs a configured list of collection operations as one atom. CreateSetting gives the atom an
 * AtomCollectionToolSetting, and both Validate and DoRun cast Setting to that type. Validate
 * rejects an empty item list. DoRun runs the items in Sequence order and stops at the first one
 * whose Result is not OK. Results of items marked IsOutput become outputs named after the item.
 */
using System.Linq;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CollectiveTool
{

    public class AtomCollectiveOperation : AtomBase
    {
        #region Ctor

        public AtomCollectiveOperation()
        {

        }

        #endregion

        #region Method

        public override bool Validate()
        {
            // This starts from the base result and can only turn it false, never back to true.
            var result = base.Validate();

            if (!(this.Setting as AtomCollectionToolSetting).Items.Any())
            {
                this.AppendBuildMessage("0x00450069", string.Empty, InfoType.Error);
                result = false;
            }
            return result;
        }

        public override DALMELIO.Models.Base.Specific.Procedure.IAtom Clone()
        {
            var atom = new AtomCollectiveOperation();
            this.DoClone(atom);
            return atom; 
        }

        protected override void CreateSetting()
        {
            this.Setting = new AtomCollectionToolSetting(this);
        }

        protected override DALMELIO.Models.Base.Specific.Enums.AtomStatus DoRun()
        {
            var atomSetting = (AtomCollectionToolSetting)this.Setting;
            try
            {
                // OrderBy is stable, so items that share a Sequence run in their list order. For
                // example, Sequences 2, 1, 2 run the second item, then the first, then the third.
                foreach (var item in atomSetting.Items.OrderBy( x=>x.Sequence))
                {
                    var result = item.Execute();
                    // Success is read from item.Result after Execute, not from the return value.
                    // The return value is only the data that may be stored as output.
                    if (item.Result != StringTool.StringOperationResultEnum.OK)
                    {
                        string errorInfo = string.Format("Execute {0} Failed:{1}", item.Name, item.Result);
                        this.SetErrorInfo("0x0045006A", errorInfo);
                        return Models.Base.Specific.Enums.AtomStatus.DONE_FAILED;
                    }
                    else if (item.IsOutput)
                    {
                        // Outputs are matched to atom outputs by the item's Name.
                        this.OutputItems.SetValueByName(item.Name, result);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Any exception thrown while running the items ends the run as DONE_FAILED with
                // the exception's message, so no later item runs.
                string errorInfo = "CollectionToolAtom Run Failed :" + ex.Message;
                this.SetErrorInfo("0x0045006B", errorInfo);
                return DALMELIO.Models.Base.Specific.Enums.AtomStatus.DONE_FAILED;
            }
            return DALMELIO.Models.Base.Specific.Enums.AtomStatus.DONE_OK;
        }
        #endregion
    }
}
