/*
 * Lets the user edit the point pairs of an N-point calibration setting in one of two modes chosen
 * by IsReference: plain source and destination coordinates kept in SrcPoints and DstPoints, or
 * reference items kept in RefSrcPints and RefDstPoints. Each mode has its own row collection. Row
 * i is kept in step with entry i of the matching pair of setting lists, so adds and removals
 * change the rows and both lists at the same position. UpdatePointVMs tears down every row and
 * rebuilds only the collection for the current mode, carrying reference bindings across through
 * _tempRefPoints. OnClean releases the rows of both modes before the base cleanup.
 */
#region using

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;

#endregion

namespace DALMELIO.Algorithm.ViewModels.Calibration.NPoint
{
    /// <summary>
    /// 基本设置界面
    /// </summary>
    public class AtomNPointBasicPageViewModel : AtomAlgoSettingROIPageViewModel
    {
        /// <summary>
        /// Snapshot of each reference row's binding strings as (source, destination) by row
        /// position. UpdatePointVMs takes it before tearing the rows down and uses it to rebind the
        /// rebuilt rows.
        /// </summary>
        private List<(string, string)> _tempRefPoints = new List<(string, string)>();

        public AtomNPointBasicPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            Description = "Atom.Algorithm2D.BaseSetting";
            AddPointCommand = new ButtonCommand("AddPoint", OnAddPointCommandExecuted);
            AddRefPointCommand = new ButtonCommand("AddRefPoint", OnAddRefPointCommandExecuted);
            RemovePointCommand =
                new ButtonCommand("RemovePoint", OnRemovePointCommandExecuted)
                {
                    Icon = IconEnum.Escape
                };
            RemoveRefPointCommand =
                new ButtonCommand("RemoveRefPoint", OnRemoveRefPointCommandExecuted)
                {
                    Icon = IconEnum.Escape
                };

            // Builds the first rows from the setting; RefPointVMs is still empty here, so no
            // snapshot is taken and the snapshot list stays empty.
            UpdatePointVMs();
        }

        public ObservableCollection<PointPairViewModel> PointVMs { get; } =
            new ObservableCollection<PointPairViewModel>();

        public ObservableCollection<RefPointPairViewModel> RefPointVMs { get; } =
            new ObservableCollection<RefPointPairViewModel>();

        public ICommand AddPointCommand { get; }
        public ICommand AddRefPointCommand { get; }
        public ICommand RemovePointCommand { get; }
        public ICommand RemoveRefPointCommand { get; }

        public override string DataTemplateKey => "AtomAlgo.NPoint.BasicPage.DataTemplate";

        public AtomNPointSetting Setting => Parent.Setting as AtomNPointSetting;

        public AtomNPoint Atom => Parent.Atom as AtomNPoint;

        /// <summary>
        /// Switching mode writes the flag into the setting, then rebuilds both row collections; the
        /// rebuild runs even when the value has not changed.
        /// </summary>
        public bool IsReference
        {
            get => Setting.IsReference;
            set
            {
                Setting.IsReference = value;
                RaisePropertyChanged(nameof(IsReference));
                UpdatePointVMs();
            }
        }

        /// <summary>
        /// Appends a new point to each setting list and a row whose index is the previous row
        /// count, e.g. with 3 rows the new row gets index 3, the new last position in SrcPoints and
        /// DstPoints.
        /// </summary>
        private void OnAddPointCommandExecuted(object obj)
        {
            var srcPt = new VPPoint();
            var dstPt = new VPPoint();

            Setting.SrcPoints.Add(srcPt);
            Setting.DstPoints.Add(dstPt);

            var viewModel = new PointPairViewModel(PointVMs.Count, srcPt, dstPt);
            PointVMs.Add(viewModel);
        }

        private void OnAddRefPointCommandExecuted(object obj)
        {
            // Reference points come from the setting's CreateRefItem rather than a bare VPPoint,
            // and the row wraps them together with the atom so each end can be bound to a
            // reference.
            var srcPt = Setting.CreateRefItem<VPPoint>();
            var dstPt = Setting.CreateRefItem<VPPoint>();

            Setting.RefSrcPints.Add(srcPt);
            Setting.RefDstPoints.Add(dstPt);

            var viewModel = new RefPointPairViewModel(Atom, RefPointVMs.Count, srcPt, dstPt);
            RefPointVMs.Add(viewModel);
        }

        private void OnRemovePointCommandExecuted(object obj)
        {
            if (obj is PointPairViewModel viewModel)
            {
                // The row must be in PointVMs, otherwise IndexOf gives -1 and RemoveAt throws; the
                // same index is then removed from both setting lists so they stay aligned with the
                // rows.
                int removeIndex = PointVMs.IndexOf(viewModel);
                PointVMs.RemoveAt(removeIndex);

                Setting.SrcPoints.RemoveAt(removeIndex);
                Setting.DstPoints.RemoveAt(removeIndex);

                viewModel.Clean();

                // 重新更新所有序号
                for (int i = removeIndex; i < PointVMs.Count; i++)
                {
                    // Only rows after the removed one shift down: removing index 1 of four rows
                    // moves former rows 2 and 3 to positions 1 and 2, and this loop sets their
                    // Index to 1 and 2.
                    PointVMs[i].Index = i;
                }
            }
        }

        private void OnRemoveRefPointCommandExecuted(object obj)
        {
            if (obj is RefPointPairViewModel viewModel)
            {
                int removeIndex = RefPointVMs.IndexOf(viewModel);
                RefPointVMs.RemoveAt(removeIndex);

                // References are removed before Clean, because RefPointPairViewModel.OnClean sets
                // SrcPoint and DstPoint to null, after which RefItem can no longer be reached.
                Setting.RemoveReference(viewModel.SrcPoint.RefItem);
                Setting.RemoveReference(viewModel.DstPoint.RefItem);

                Setting.RefSrcPints.RemoveAt(removeIndex);
                Setting.RefDstPoints.RemoveAt(removeIndex);

                viewModel.Clean();

                // 重新更新所有序号
                for (int i = removeIndex; i < RefPointVMs.Count; i++)
                {
                    RefPointVMs[i].Index = i;
                }
            }
        }

        private void UpdatePointVMs()
        {
            // The snapshot is replaced only when there are reference rows to read. When leaving
            // plain mode the reference rows are empty, so the snapshot taken when reference mode
            // was last left survives and is reapplied below.
            if (RefPointVMs.Count > 0)
            {
                _tempRefPoints.Clear();
            }

            foreach (var refPointVM in RefPointVMs)
            {
                // Each row's bindings are read and removed from the setting before the row is
                // cleaned, since cleaning nulls its point controls.
                _tempRefPoints.Add((Setting.GetReference(refPointVM.SrcPoint.RefItem), Setting.GetReference(refPointVM.DstPoint.RefItem)));
                Setting.RemoveReference(refPointVM.SrcPoint.RefItem);
                Setting.RemoveReference(refPointVM.DstPoint.RefItem);
                refPointVM.Clean();
            }

            RefPointVMs.Clear();

            foreach (var pointVM in PointVMs)
            {
                pointVM.Clean();
            }

            PointVMs.Clear();

            // Only the collection for the current mode is refilled; the other one stays empty.
            if (Setting.IsReference == true)
            {
                for (var i = 0; i < Setting.RefDstPoints.Count; i++)
                {
                    var viewModel = new RefPointPairViewModel(Atom, i, Setting.RefSrcPints[i], Setting.RefDstPoints[i]);
                    // Saved bindings are matched by position: row i gets the strings snapshotted
                    // from old row i, and missing or blank entries leave the item unbound. With
                    // two saved pairs and three reference points, rows 0 and 1 are rebound and row
                    // 2 is not.
                    if (_tempRefPoints.Count > i && !string.IsNullOrWhiteSpace(_tempRefPoints[i].Item1))
                    {
                        Setting.SetReference(Setting.RefSrcPints[i], _tempRefPoints[i].Item1);
                    }

                    if (_tempRefPoints.Count > i && !string.IsNullOrWhiteSpace(_tempRefPoints[i].Item2))
                    {
                        Setting.SetReference(Setting.RefDstPoints[i], _tempRefPoints[i].Item2);
                    }

                    RefPointVMs.Add(viewModel);
                }
            }
            else
            {
                for (var i = 0; i < Setting.DstPoints.Count; i++)
                {
                    var viewModel = new PointPairViewModel(i, Setting.SrcPoints[i], Setting.DstPoints[i]);
                    PointVMs.Add(viewModel);
                }
            }
        }

        /// <summary>
        /// Copies a row's four coordinates back into the setting entries at the row's position in
        /// PointVMs.
        /// </summary>
        private void PointPairChanged(PointPairViewModel vm)
        {
            int index = PointVMs.IndexOf(vm);
            Setting.SrcPoints[index].X = vm.SrcX;
            Setting.SrcPoints[index].Y = vm.SrcY;
            Setting.DstPoints[index].X = vm.DstX;
            Setting.DstPoints[index].Y = vm.DstY;
        }

        /// <summary>
        /// Prefixes the key with the N-point text namespace before the lookup.
        /// </summary>
        private string Translate(string key) => TranslateHelper.Translate("Atom.NPoint." + key);

        /// <summary>
        /// Rows of both modes are cleaned and cleared before the base cleanup; the setting lists
        /// and their references are left as they are.
        /// </summary>
        protected override void OnClean()
        {
            foreach (PointPairViewModel viewModel in PointVMs)
            {
                viewModel.Clean();
            }

            PointVMs.Clear();

            foreach (RefPointPairViewModel viewModel in RefPointVMs)
            {
                viewModel.Clean();
            }

            RefPointVMs.Clear();

            base.OnClean();
        }
    }
}
