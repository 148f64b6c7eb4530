/*
 * Holds a set of record view models, which one is selected, and a zoom mode shared by all of them.
 * The ShowOrigin and ShowFit commands only set ZoomMode to Original or Fill, and the ZoomMode
 * setter copies the value into every record view model currently in RecordVMs. Record view models
 * added later keep their own zoom mode until the next assignment. Cleaning runs the base cleanup
 * and then cleans each record view model.
 */
#region ================== Using

using System.Collections.ObjectModel;

using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.Geometry;

#endregion ================== Using

namespace DALMELIO.Presentation.ViewModels.Record
{
    /// <summary>
    /// RecordsViewModelクラス
    /// </summary>
    public class VPRecordsViewModel : ViewModel
    {
        #region ================== Constructors

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public VPRecordsViewModel()
        {
            ShowOriginCommand = new ButtonCommand("ShowOrigin", OnShowOriginCommandExecuted);
            ShowFitCommand = new ButtonCommand("ShowFit", OnShowFitCommandExecuted);
        }

		#endregion ================== Constructors

        #region ================== Variables

        #endregion ================== Variables

        #region ================== Properties

		#region Collection

		/// <summary>
		/// RecordVMのコレクション
		/// </summary>
		public ObservableCollection<VPRecordViewModel> RecordVMs { get; set; } = new ObservableCollection<VPRecordViewModel>();

		#endregion Collection

		#region ShowOriginCommand

		/// <summary>
		/// 원본 크기로
		/// </summary>
		public ButtonCommand ShowOriginCommand { get; }

		#endregion ShowOriginCommand

		#region ShowFitCommand

		/// <summary>
		/// 화면에 맞게
		/// </summary>
		public ButtonCommand ShowFitCommand { get; }

		#endregion ShowFitCommand

        #region SelectedRecordVM

        /// <summary>
        /// 選択されたRecordVM
        /// </summary>
        private VPRecordViewModel _selectedRecordVM;

        /// <summary>
        /// 選択されたRecordVM
        /// </summary>
        public VPRecordViewModel SelectedRecordVM
        {
            get
            {
                return _selectedRecordVM;
            }

            set
            {
                // The type test is false for null, so the first selection skips this step;
                // otherwise every ROI of the previous selection is deselected before the switch,
                // which requires each of those ROIs to have a GeometryVM.
                if( _selectedRecordVM is RecordViewModel )
                {
                    foreach( RefGeometryViewModel ROIVM in _selectedRecordVM.ROIVMs )
                    {
                        ROIVM.GeometryVM.IsSelected = false;
                    }
                }

                // A notification is raised even when the same view model is assigned again.
                _selectedRecordVM = value;
                RaisePropertyChanged( "SelectedRecordVM" );
            }
        }

        #endregion SelectedRecordVM

        #region ZoomMode

        /// <summary>
        /// ZoomMode
        /// </summary>
        private ZoomMode _zoomMode;

        /// <summary>
        /// ZoomMode
        /// </summary>
        public ZoomMode ZoomMode
        {
            get
            {
                return _zoomMode;
            }

            set
            {
                _zoomMode = value;
                RaisePropertyChanged( "ZoomMode" );

                // Only the view models in RecordVMs at this moment receive the value, and each of
                // their setters raises its own ZoomMode notification.
                foreach( VPRecordViewModel RecordVM in RecordVMs )
                {
                    RecordVM.ZoomMode = value;
                }
            }
        }

        #endregion ZoomMode

        #endregion ================== Properties

        #region ================== Events

        #endregion ================== Events

        #region ================== Methods

		public void AddRecordVM(VPRecordViewModel recordVM)
		{
			RecordVMs.Add(recordVM);
		}

		public void InsertRecordVM(int index, VPRecordViewModel recordVM)
		{
			RecordVMs.Insert(index, recordVM);
		}

		/// <summary>
		/// FitボタンのCommand処理
		/// </summary>
		/// <param name="obj"></param>
		private void OnShowFitCommandExecuted(object obj)
		{
			ZoomMode = ZoomMode.Fill;
		}

		/// <summary>
		/// 원본 크기로 버튼의 Command 처리.
		/// </summary>
		/// <param name="obj"></param>
		private void OnShowOriginCommandExecuted(object obj)
		{
			ZoomMode = ZoomMode.Original;
		}

		protected override void OnClean()
		{
			// Base cleanup runs before the children are cleaned, the reverse of the order in
			// VPRecordViewModel.OnClean, and null entries are skipped.
			base.OnClean();
			foreach(var vm in RecordVMs)
				vm?.Clean();	
		}

		#endregion ================== Methods
	}
}
