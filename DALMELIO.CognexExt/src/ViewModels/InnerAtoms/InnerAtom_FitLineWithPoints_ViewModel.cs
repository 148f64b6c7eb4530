/*
 * Lets the user pick the two Point items the fit-line step uses, and shows the points and the
 * fitted line. PointsDatas lists the Point items offered at the atom's position, sorted by name.
 * The two selection properties write the chosen IDs into the shared setting, then redraw the point
 * markers and re-check validity. UpdateDisplay rebuilds the list, restores both selections from
 * the stored IDs and shows the image with the markers. RunAtom runs the atom and shows its result
 * graphics when the tool accepts.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.Infrastructure.Commands;
using System.Collections.Generic;
using Cognex.VisionPro;
using Newtonsoft.Json;
using System.Windows.Controls;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Core.Collections;

namespace DALMELIO.CognexExt.ViewModels.InnerAtoms
{
    class InnerAtom_FitLineWithPoints_ViewModel : InnerAtomViewModelBase
    {
        /// <summary>
        /// 清理阶段
        /// </summary>
        protected override void OnClean()
        {
            // Empties the choice list and drops the display host after the base clean-up.
            base.OnClean();

            PointsDatas.Clear();
            DisplayHost = null;
        }

        private InnerAtomSetting_FitLineWithPoints _settings { get; set; }

        private InnerAtom_FitLineWithPoints _atom { get; set; }

        #region Properties

        private InnerRefAtomData selectedPoint1;
        /// <summary>
        /// A new item stores its ID in the setting. Null keeps the ID already stored, though the
        /// markers and valid state are still refreshed.
        /// </summary>
        public InnerRefAtomData SelectedPoint1
        {
            get { return selectedPoint1; }
            set
            {
                if (selectedPoint1 != value)
                {
                    selectedPoint1 = value;
                    if (value != null)
                    {
                        _settings.Point1 = value.ID;
                    }

                    // Markers are drawn from the setting's IDs, so they follow the ID just stored.
                    _atom.TriggerToUpdateGraphic(_atom, _atom.GetPointsGraphics());
                    RaisePropertyChanged("SelectedPoint1");
                    // Passes the freshly computed valid state to RaiseValidStateChanged after each
                    // change.
                    RaiseValidStateChanged(UpdataValidState());
                }
            }
        }

        private InnerRefAtomData selectedPoint2;
        public InnerRefAtomData SelectedPoint2
        {
            get { return selectedPoint2; }
            set
            {
                if (selectedPoint2 != value)
                {
                    selectedPoint2 = value;
                    if (value != null)
                    {
                        _settings.Point2 = value.ID;
                    }

                    _atom.TriggerToUpdateGraphic(_atom, _atom.GetPointsGraphics());
                    RaisePropertyChanged("SelectedPoint2");
                    RaiseValidStateChanged(UpdataValidState());
                }
            }
        }

        public RecordDisplayHost DisplayHost { get; private set; }

        public ObservableCollection<InnerRefAtomData> PointsDatas { get; set; } = new ObservableCollection<InnerRefAtomData>();
        #endregion


        public InnerAtom_FitLineWithPoints_ViewModel(IAtom atom) : base(atom)
        {


            // The atom must be an InnerAtom_FitLineWithPoints; otherwise _atom is null and the
            // next line throws.
            _atom = atom as InnerAtom_FitLineWithPoints;
            _settings = _atom.Setting;
            if (_settings.UsingSpaceName != "#")
                _atom.UpdateSpaceNameToTool();
            UpdateDisplay();
        }

        /// <summary>
        /// 运行UI显示
        /// </summary>
        public override void UpdateDisplay()
        {
            #region 参考参数

            var refs = _atom.ManagerBlongTo.UpdateAvaliableDataItems(_atom.StepBlongTo.GetGlobalIndex(_atom), typeof(Point));
            // The list is filled, sorted by Name, then cleared and refilled, so the bound
            // collection ends up in name order.
            PointsDatas.Clear();
            PointsDatas.AddRange(refs);
            var ordered = PointsDatas.OrderBy(x => x.Name).ToList();
            PointsDatas.Clear();
            PointsDatas.AddRange(ordered);


            #region 设置选中项

            // 更新选中数据项
            SelectedPoint1 = _atom.ManagerBlongTo.GetInnerRefAtomData(_settings.Point1);
            SelectedPoint2 = _atom.ManagerBlongTo.GetInnerRefAtomData(_settings.Point2);
            #endregion


            #endregion

            // 显示图片
            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);
            _atom.TriggerToUpdateImage(_atom, _atom.GetToolImage()); // 更新图片
            _atom.TriggerToUpdateGraphic(_atom, _atom.GetPointsGraphics()); // 更新图形
        }

        /// <summary>
        /// 输入阶段
        /// </summary>
        public override void RunAtom()
        {
            _atom.Run(false, false);
            var tool = _atom.CogTool;
            // 移除临时显示内容
            _atom.TriggerToRemoveGraphic(_atom, false);
            _atom.TriggerToRemoveGraphic(_atom, true);
            // On a result other than Accept the display stays cleared, and only the status and
            // error text are updated.
            if (tool.RunStatus.Result == CogToolResultConstants.Accept)
            {
                _atom.TriggerToUpdateImage(_atom, tool.InputImage);

                _atom.TriggerToUpdateGraphic(_atom, _atom.GetResultGraphics(tool));
            }
            AtomStatus = _atom.Status;
            ErrorText = (Atom.Setting as InnerAtomInputSettingBase)?.ErrorText;
        }
    }
}
