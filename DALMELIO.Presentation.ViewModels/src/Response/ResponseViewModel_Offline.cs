/*
 * Edits the offline response, adding a checklist of the main flow page's signal atoms to the
 * shared device editors. Each row works on the clone's ResponseModels list, so checking a row adds
 * its model there. A tri-state select-all flag reports whether all, none or some rows are checked,
 * and setting it to true or false applies that value to every row.
 */
namespace DALMELIO.Presentation.ViewModels.Response
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using DALMELIO.Core;
    using DALMELIO.Core.Collections;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.GlobalSignal;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Models.Base.Specific.Response;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;

    public class ResponseViewModel_Offline : ResponseViewModel_DeviceBaseSettings
    {
        private Services.Zalnovio.Response.OfflineSetting _offlineSetting;

        private bool? _selectAllItems = false;

        public ObservableCollection<ResponseModelViewModel> ModelItems { get; set; } = new ObservableCollection<ResponseModelViewModel>();

        public ResponseViewModel_Offline(
            DALMELIO.Models.Base.Specific.Response.IResponseSetting sourceSetting,
            Services.Zalnovio.Response.OfflineSetting cloneSetting)
            : base("Response.Offline", sourceSetting, cloneSetting)
        {
            this._offlineSetting = cloneSetting;

            InitializeModelItems();
        }

        public OnLineStatus CurrentOnLineStatus => OnLineStatus.Off;

        public bool? SelectAllItems
        {
            get => _selectAllItems;
            set
            {
                this._selectAllItems = value;

                // Null, the mixed state, changes no rows; each row change raises CheckedChanged,
                // which recalculates the flag.
                if (value.HasValue)
                {
                    this.ModelItems.Foreach(x =>
                    {
                        x.IsChecked = value.Value;
                    });
                }

                this.RaisePropertyChanged(nameof(this.SelectAllItems));
            }
        }

        public void InitializeModelItems()
        {
            foreach (var atom in ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.MainPage.Atoms)
            {
                if (atom is IAtomSignal && !(atom is AtomQueue)
                    && !(atom is AtomSummary)
                    && !(atom is IAtomInitialize)
                    && !(atom is IAtomUnInitialize))
                {
                    // Every row shares the clone's ResponseModels list, so its check state starts
                    // from what is already saved there.
                    var modelvm = new ResponseModelViewModel(this._offlineSetting.ResponseModels, atom.Id, atom.DisplayName);
                    modelvm.CheckedChanged += Item_CheckedChanged;
                    this.ModelItems.Add(modelvm);
                }
            }

            // Rows set their initial state without raising events, so the flag is computed once
            // here after all rows exist.
            Item_CheckedChanged(null, true);
        }

        protected override void OnClean()
        {
            base.OnClean();

            foreach (var model in this.ModelItems)
            {
                model.CheckedChanged -= Item_CheckedChanged;
            }
        }

        /// <summary>
        /// Writes the backing field rather than the property, so recomputing the flag pushes no
        /// value back onto the rows. With three rows and two checked the flag is null; with no rows
        /// the first test matches, since 0 equals 0, and the flag is true.
        /// </summary>
        private void Item_CheckedChanged(object sender, bool e)
        {
            var checkedItems = this.ModelItems.Where(x => x.IsChecked);

            if (checkedItems.Count() == this.ModelItems.Count)
            {
                this._selectAllItems = true;
            }
            else if (checkedItems.Count() == 0)
            {
                this._selectAllItems = false;
            }
            else
            {
                this._selectAllItems = null;
            }

            this.RaisePropertyChanged(nameof(this.SelectAllItems));
        }
    }
}
