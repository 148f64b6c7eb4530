/*
 * Exposes an HMI tool-block item for editing its name and the flow atom that supplies its tool
 * block. TBAtom stores only the atom id on the item and resolves it through the flow page service
 * on every read. Setting it reloads the item's tool block data and notifies ToolBlock as well,
 * because ToolBlock is derived from that data.
 */
using Cognex.VisionPro.ToolBlock;
using DALMELIO.CognexExt.Models.HMI;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.HMI;

namespace DALMELIO.CognexExt.ViewModels.HMI
{
    public class HMIToolBlockItemViewModel : ViewModel
    {
        #region Properties
        public HMIToolBlockItem CurrentItem { get; private set; }

        public IAtom TBAtom
        {
            get
            {
                if (CurrentItem == null)
                    return null;
                // A null atom id means no atom has been chosen.
                return CurrentItem.ToolBlockAtom == null
                    ? null
                    : ServiceManager.Instance.GetService<IFlowPageService>()
                        .FlowPageSet.GetAtom(CurrentItem.ToolBlockAtom);
            }
            set
            {
                // Null is ignored, so the binding cannot clear the selection.
                if (value == null)
                    return;

                CurrentItem.ToolBlockAtom = value.Id;
                // This must follow the id assignment so the tool block data is reloaded from the
                // new atom before ToolBlock is notified.
                CurrentItem.UpdateToolBlockData();
                RaisePropertyChanged("TBAtom");
                RaisePropertyChanged("ToolBlock");
            }
        }
        #endregion

        public HMIToolBlockItemViewModel(HMIToolBlockItem item)
        {
            CurrentItem = item;
        }
        /// <summary>
        /// Null when no tool block data has been loaded.
        /// </summary>
        public CogToolBlock ToolBlock => CurrentItem.ToolBlockData?.ToolBlock;

        public string ItemName
        {
            get { return CurrentItem.ItemName; }
            set
            {
                if (value == null)
                    return;
                CurrentItem.ItemName = value;
                RaisePropertyChanged("ItemName");
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            CurrentItem = null;
        }
    }
}
