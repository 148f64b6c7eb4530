/*
 * Builds a two-level tree of data that can be referenced: one header node per step, with that
 * step's available items beneath it. The tree comes from the step manager's grouped list for a
 * given index and value type. InnerRefItems must be assigned before UpdateList is called, and
 * SelectedDataChanged fires only when RaiseSelectedDataChanged is called.
 */
using System;
using System.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms.Base
{
    public class InnerAtomRefControlViewModel : ViewModel
    {
        #region Properties

        public InnerAtomRefItem InnerRefItems { get; set; }

        public InnerRefAtomData SelectedData { get; set; }

        public InnerAtomStepManager _StepManager { get; set; }

        public Type _ValueType { get; set; }
        public string _ValueIndex { get; set; }

        #endregion end properites

        #region Mtds

        public event EventHandler<InnerRefAtomData> SelectedDataChanged;

        /// <summary>
        /// The SelectedData setter raises nothing, so callers must call this after setting it.
        /// </summary>
        public void RaiseSelectedDataChanged()
        {
            SelectedDataChanged?.Invoke(this, SelectedData);
        }

        /// <summary>
        /// Groups are paired with steps by position. The third list returned is titled from the
        /// third entry of InnerAtomStepsList, for example "Step 3" if that step's Index is 3.
        /// </summary>
        public void UpdateList()
        {
            var allData = _StepManager.UpdateAvaliableDataItemsTree(_ValueIndex, _ValueType);

            int i = 0;
            // Clear recurses, so nodes left over from an earlier call are emptied before new ones
            // are added.
            InnerRefItems.Clear();
            foreach (var itemList in allData)
            {
                InnerAtomRefItem stepItem = InnerRefItems.Add($"Step {_StepManager.InnerAtomStepsList.ElementAt(i).Index}");
                i++;
                foreach (var item in itemList)
                {
                    stepItem.Add(item);
                }
            }
        }

        #endregion End Mtds

        public InnerAtomRefControlViewModel(InnerAtomStepManager manager, Type valueType, string index)
            : base()
        {
            _StepManager = manager;
            _ValueType = valueType;
            _ValueIndex = index;
        }
    }
}
