/*
 * Builds the settings window for the checkerboard calibration atom: an extra middle record view,
 * then four pages in order, ROI, algorithm parameters, result data and result display. Each
 * parameter row is a pair of lambdas that write to and read from the atom's
 * AtomCheckerboardSetting, so edits reach the setting without a separate apply step. The middle
 * record is built before the result page, whose constructor subscribes to it, and AtomRan
 * refreshes it after each run. Selecting the result data page also switches the image view to the
 * calibration image record.
 */
using System.Linq;
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Calibration.CheckerBoard
{
    /// <summary>
    /// 棋盘校准算法界面VM
    /// </summary>
    public class AtomCheckerBoardSettingViewModel : AtomAlgoSettingViewModelBase
    {
        #region ctor

        /// <summary>
        /// 构造函数
        /// </summary>
        public AtomCheckerBoardSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            #region 添加其他的界面VM

            // Captured by every lambda below, so all rows edit this one setting object.
            AtomCheckerboardSetting setting = atom.Setting as AtomCheckerboardSetting;

            // Created before any page because the result page reads MiddleRecordVM in its
            // constructor.
            _middleRecordVM = new VPRecordViewModel(Atom, ((AtomCheckerboard)atom).CreateMiddleRecord(), true);
            // Inserted at position 1 of the records list, ahead of any records at later positions.
            this.RecordsVM.InsertRecordVM(1, _middleRecordVM);

            //初始化参数-基本参数页面
            PageVMs.Add(new AtomAlgoSettingROIPageViewModel(this));

            AtomAlgoSettingPageCommonViewModel commonParameterVM = new AtomAlgoSettingPageCommonViewModel(this, AlgoPageViewModelType.AlgoSetting)
            {
                Description = "Atom.Algorithm2D.AlgorithmParameter",
            };

            commonParameterVM.Items.Add(new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.CheckBord.CurrentBoardType",
                typeof(CheckerBoardBoardType),
                (x) =>
                {
                    setting.AlgoParameter.BoardType = (CheckerBoardBoardType)x;
                },
                () =>
                {
                    return setting.AlgoParameter.BoardType;
                }));

            commonParameterVM.Items.Add(new EnumSettableChoiceHeaderViewModel("Atom.Algorithm2D.CheckBord.MapType",
                typeof(CheckerBoardMapType),
                (x) =>
                {
                    setting.AlgoParameter.MapType = (CheckerBoardMapType)x;
                },
                () =>
                {
                    return setting.AlgoParameter.MapType;
                }));

            // Spacing between checkerboard points; the up-down box keeps three decimals and does
            // not go below 0.001.
            commonParameterVM.Items.Add(new DoubleTextBoxHeaderViewModel("Atom.Algorithm2D.CheckBord.P2PDistance",
                (v) =>
                {
                    setting.AlgoParameter.PointDist = v;
                },
                () =>
                {
                    return setting.AlgoParameter.PointDist;
                })
            {
                NumberOfDigits = 3,
                InputControl = NumbericInputControlEnum.UpDown,
                MinValue = 0.001
            });

            // Hidden row; its value still reaches the setting through the same lambdas, with a
            // minimum of 1.
            commonParameterVM.Items.Add(new IntTextBoxHeaderViewModel("Atom.Algorithm2D.CheckBord.CodeSkipInBoard",
                (v) =>
                {
                    setting.AlgoParameter.CodeSkipInBoard = v;
                },
                () =>
                {
                    return setting.AlgoParameter.CodeSkipInBoard;
                })
            {
                InputControl = NumbericInputControlEnum.UpDown,
                MinValue = 1,
                IsVisible=false
            });

            PageVMs.Add(commonParameterVM);

            //算法结果参数
            AtomCheckerBoardResultPageViewModel resultPageVM = new AtomCheckerBoardResultPageViewModel(this, this.ResultRecordVM);
            PageVMs.Add(resultPageVM);

            //初始化参数-结果显示页面
            AtomAlgoSettingPageCommonViewModel commonShowResultVM = new AtomAlgoSettingPageCommonViewModel(this, AlgoPageViewModelType.ResultShow)
            {
                Description = "Atom.Algorithm2D.ResultShow",
            };
            // Toggling an axis flag rebuilds the result record at once, so the display changes
            // without running the atom again.
            commonShowResultVM.Items.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.CheckBord.ShowFixturedAxis",
                (v) =>
                {
                    setting.ShowFixturedAxis = v;
                    this.ResultRecordVM.UpdateRecord((atom as AtomCheckerboard).CreateResultRecord());
                },
                () =>
                {
                    return setting.ShowFixturedAxis;
                }));
            commonShowResultVM.Items.Add(new CheckBoxHeaderViewModel("Atom.Algorithm2D.CheckBord.ShowUnfixturedAxis",
                (v) =>
                {
                    setting.ShowUnfixturedAxis = v;
                    this.ResultRecordVM.UpdateRecord((atom as AtomCheckerboard).CreateResultRecord());
                },
                () =>
                {
                    return setting.ShowUnfixturedAxis;
                }));
            PageVMs.Add(commonShowResultVM);


            // Opens on the first page added, which is the ROI page.
            SelectedPageVM = PageVMs.FirstOrDefault();

            #endregion
        }

		#endregion

		#region field
		private VPRecordViewModel _middleRecordVM;
		#endregion

		#region property

		public VPRecordViewModel MiddleRecordVM { get { return _middleRecordVM; } }

        /// <summary>
        /// After the base selection change, entering the ResultData page selects the record named
        /// "CalibrationImage". If no record has that name, SelectedRecordVM is set to null.
        /// </summary>
        public override AtomAlgoSettingPageViewModel SelectedPageVM
        {
            get { return base.SelectedPageVM; }
            set
            {
                base.SelectedPageVM = value;

                if (value != null && value.VMType == AlgoPageViewModelType.ResultData)
                {
                    this.RecordsVM.SelectedRecordVM = RecordsVM.RecordVMs.FirstOrDefault(v => v.Record.Name == "CalibrationImage");
                }

            }
        }

        #endregion

        #region method

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
        }


        protected override void CreateROIVM()
        {

        }

        protected override void OnInputImageChanged()
        {

        }

        /// <summary>
        /// The base handling runs first. Then the middle record is rebuilt from the atom's latest
        /// state so its graphics match the new result.
        /// </summary>
        protected override void AtomRan()
        {
            base.AtomRan();
			var record = (base.Atom as AtomCheckerboard).CreateMiddleRecord();
			_middleRecordVM.UpdateRecord(record);
		}
		#endregion

	}
}
