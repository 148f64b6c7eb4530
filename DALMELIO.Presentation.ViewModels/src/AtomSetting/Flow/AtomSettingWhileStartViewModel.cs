/*
 * Edits a while-start atom. A radio group picks the loop type, and two reference inputs hold the
 * repeat count and the boolean condition. Each change of loop type is written to the setting,
 * decides which of the two inputs is shown, and adds or removes the atom's "TotalTimes" output to
 * match.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Flow
{
    public  class AtomSettingWhileStartViewModel: AtomSettingViewModelBase
    {
        private AtomWhileStartSetting _setting;

        private EnumRadiosHeaderViewModel _whileTypeVM;

        private RefItemControlViewModel _timesVM;
        private RefItemControlViewModel _boolVM ;
        public AtomSettingWhileStartViewModel(IAtom atom) : base(atom)
        {
        }

        protected override void InitializeSettingItems()
        {
            _setting = (InputSetting as AtomWhileStartSetting);

            // The radios start at the setting's current WhileType.
            _whileTypeVM = new EnumRadiosHeaderViewModel("Atom.WhileStart.WhileType", typeof(WhileTypeEnum), _setting.WhileType);
            // The repeat count has a minimum of 1.
            _timesVM = new AtomRefItemControlViewModel( Atom, Atom.Setting, _setting.Times)
            {
                Description = "Atom.WhileStart.Times",
                MinValue = 1,
            };

            _boolVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.BoolCondition)
            {
                Description = "Atom.WhileStart.Bool",
                 DataSourceFilter = DataSource.Variable
            };

            Items.Add(_whileTypeVM);
            Items.Add(_timesVM);
            Items.Add(_boolVM);

            _whileTypeVM.SelectItemChanged += OnWhileTypeSelectItemChanged;
            // Called once by hand so that visibility and the TotalTimes output match the initial
            // type before any user change.
            OnWhileTypeSelectItemChanged(this, null);
        }

        private void OnWhileTypeSelectItemChanged(object sender, EventArgs e)
        {
            _setting.WhileType = (WhileTypeEnum)_whileTypeVM.SelectedItem.Value;

            // Exactly one of the two inputs is visible: the condition for Bool, the count for any
            // other type.
            _boolVM.IsVisible = (_setting.WhileType == WhileTypeEnum.Bool);
            _timesVM.IsVisible = _boolVM.IsVisible == false;

            if (_setting.WhileType == WhileTypeEnum.Bool)
            {
                this.Atom.RemoveOutputItemByName("TotalTimes");
            }
            else
            {
                // For types other than Bool and Times, the output is neither added nor removed.
                // For Times, it is added only when missing, so it is never duplicated.
                if (this.Atom.OutputItems.GetItemByName("TotalTimes")  == null 
                    && _setting.WhileType==WhileTypeEnum.Times)
                {
                    this.Atom.AddOutputItem("TotalTimes", true, typeof(int), "Total Times", false);
                }
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            _whileTypeVM.SelectItemChanged -= OnWhileTypeSelectItemChanged;
        }

        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();

            // isRuntime is true when the service status is Standby, and it gates the type radios
            // and the count input.
            var isRuntime = ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Standby;
            _whileTypeVM.IsEnabled = true;
            _timesVM.IsEnabled = isRuntime;
            _boolVM.IsEnabled =true;
            // This second assignment is the one that takes effect, so the radios end up enabled
            // only when isRuntime holds, while the condition input stays enabled in every case.
            _whileTypeVM.IsEnabled = isRuntime ;
        }
    }
}
