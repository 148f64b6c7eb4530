/*
 * Shows the checkerboard calibration result as a table of image-to-board point pairs with the fit
 * RMS, and keeps the table selection in step with the result graphics. The parent setting view
 * model supplies MiddleRecordVM. The constructor subscribes to that record's graphic-selection
 * event, so clicking a graphic picks the row with the same ID. Setting a row marks the matching
 * graphic as selected. UpdateResult rebuilds the rows from the atom's CheckerBoardResult, and
 * OnClean detaches the handler.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Calibration.CheckerBoard
{
    /// <summary>
    /// 棋盘标定算法结果界面VM
    /// </summary>
    public class AtomCheckerBoardResultPageViewModel : AtomAlgoSettingResultPageViewModel
    {
        #region field
        /// <summary>
        /// Rows of the result table; UpdateResult replaces the whole collection rather than editing
        /// it in place.
        /// </summary>
        private ObservableCollection<CalibPointViewModel> _calibPoints = new ObservableCollection<CalibPointViewModel>();
        private CalibPointViewModel _selectedCalibPoint;
        /// <summary>
        /// Typed view of the base parent, used for MiddleRecordVM. The cast needs parent to be an
        /// AtomCheckerBoardSettingViewModel, which creates its middle record before it builds this
        /// page.
        /// </summary>
        private AtomCheckerBoardSettingViewModel _parent;
        private double _rms;
        #endregion

        #region ctor
        public AtomCheckerBoardResultPageViewModel(AtomAlgoSettingViewModelBase parent, VPRecordViewModel resultRecordVM) : base(parent, resultRecordVM)
        {
            _parent = parent as AtomCheckerBoardSettingViewModel;
            Description = "Atom.Algorithm2D.ResultData";
            this.VMType = AlgoPageViewModelType.ResultData;
            //选中结果
            //添加选中结果的响应
            _parent.MiddleRecordVM.SelectedResultGraphicChanged -= RecordVM_SelectedResultGraphicChanged;
            _parent.MiddleRecordVM.SelectedResultGraphicChanged += RecordVM_SelectedResultGraphicChanged;
        }

		#endregion

		#region property

		/// <summary>
		/// 用于指定当前ViewModel所对应的界面（DataTemplate）
		/// A45模式下，改用前缀加实现类型的方式，拿实现类的类型作为DataTemplateKey
		/// </summary>
		public override string DataTemplateKey => "AtomAlgo.CheckerBoard.ResultPage.DataTemplate";


		public ObservableCollection<CalibPointViewModel> CalibPoints
        {
            get { return _calibPoints; }
            set
            {
                if (_calibPoints != value)
                {
                    _calibPoints = value;
                    RaisePropertyChanged();
                }

            }
        }

        public CalibPointViewModel SelectedCalibPoint
        {
            get { return _selectedCalibPoint; }
            set
            {
                if (_selectedCalibPoint != value)
                {
                    _selectedCalibPoint = value;

                    //添加选中图形
                    foreach (VPGeometryViewModel geo in _parent?.MiddleRecordVM?.ResultGraphicsVMs)
                    {
                        if (_selectedCalibPoint != null && _selectedCalibPoint.ID == geo.ID)
                        {
                            geo.IsSelected = true;
                        }
                        else if (_selectedCalibPoint != null)
                        {
                            geo.IsSelected = false;
                        }
                    }
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// 拟合RMS
        /// </summary>
        public double RMS
        {
            get { return _rms; }
            set
            {
                if (_rms != value)
                {
                    _rms = value;
                    RaisePropertyChanged();
                }
            }
        }

        #endregion

        #region method for protect

        protected override void UpdateResult()
        {
            ObservableCollection<CalibPointViewModel> calibPoints = new ObservableCollection<CalibPointViewModel>();
            // Reset first, so a missing result shows 0 next to an empty table.
            RMS = 0;
            // Both the atom and its Result must be the checkerboard types; otherwise the table is
            // cleared.
            if (Parent.Atom is not DALMELIO.Algorithm.Models.Calibration.AtomCheckerboard atom
                || atom.Result is not CheckerBoardResult result)
            {
                CalibPoints = calibPoints;
                return;
            }

            // ImgPoints[i] is paired with BoardPoints[i], so BoardPoints needs at least as many
            // entries as ImgPoints. Sequence is one-based: the third point (i = 2) gets Sequence
            // 3.
            for (int i = 0; i < result.ImgPoints.Count; i++)
            {
                CalibPointViewModel p = new CalibPointViewModel();
                p.Sequence = i + 1;
                p.ID = result.ImgPoints[i].ID;
                p.ImgX = result.ImgPoints[i].X;
                p.ImgY = result.ImgPoints[i].Y;
                p.BoardX = result.BoardPoints[i].X;
                p.BoardY = result.BoardPoints[i].Y;
                calibPoints.Add(p);
            }
            RMS = result.RMS;

            // Assigning a new collection raises one PropertyChanged for the whole list instead of
            // one per added row.
            CalibPoints = calibPoints;
        }

        protected override void OnClean()
        {
            base.OnClean();
            if(_parent!=null)
            {

                // Detaching stops the middle record from calling back into this page after it is
                // cleaned.
                _parent.MiddleRecordVM.SelectedResultGraphicChanged -= RecordVM_SelectedResultGraphicChanged;
            }

        }
		#endregion

		#region event handle
		private void RecordVM_SelectedResultGraphicChanged(VPGeometryViewModel vm)
        {
            // Finds the row whose ID equals the clicked graphic's ID. With no match,
            // SelectedCalibPoint becomes null, which clears the row but leaves the graphics
            // unchanged.
            this.SelectedCalibPoint = CalibPoints.FirstOrDefault(P => P.ID == vm.ID);
        }
		#endregion

	}

	/// <summary>
	/// 标定比例显示界面
	/// </summary>
	public class CalibPointViewModel
    {
        public Guid ID { get; set; }
        public int Sequence { get; set; }
        public double ImgX { get; set; }
        public double ImgY { get; set; }

        public double BoardX { get; set; }
        public double BoardY { get; set; }
    }
}
