/*
 * Shows the plane estimator's last fit result as two lists of translated names with formatted
 * values: the plane parameters and the calculation statistics. UpdateResultData reads
 * MyAtom.FitPlaneResult and rebuilds both lists from scratch. The setting view model calls it once
 * after construction and again after each run. The constructor only captures the atom and setting,
 * so the lists stay empty until the first update.
 */
namespace DALMELIO.Algorithm.ViewModels.Tools3D.PlaneEstimator
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using DALMELIO.Algorithm.Models.Tools3D.PlaneEstimator;
    using DALMELIO.Algorithm.Wrapper.Tool.PlaneEstimator;
    using DALMELIO.Core;
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Presentation.ViewModels.Property;
    using DALMELIO.Presentation.ViewModels.Record;


    /// <summary>
    /// One result row. Value holds the number already formatted as text, so the view does no
    /// formatting.
    /// </summary>
    public class PlaneResultDataItemViewModel
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
    public class AtomPlaneEstimatorResultPageViewModel : AtomAlgoSettingPageViewModel
    {
        public override string DataTemplateKey
        {
            get
            {
                return "AtomAlgo.PlaneEstimator.ResultPage.DataTemplate";
            }
        }

        public AtomPlaneEstimator MyAtom { get; private set; }
        public AtomSettingPlaneEstimator MySetting { get; private set; }

        public AtomAlgoSettingViewModelBase MySettingVM { get; private set; }

        public EnumSettableRadiosHeaderViewModel FitMethodVM { get; set; }
        public AtomPlaneEstimatorResultPageViewModel(IAtom atom, AtomAlgoSettingViewModelBase settingVM, VPRecordViewModel recordVM)
        {
            Description = "Atom.Algorithm2D.ResultData";
            MyAtom = atom as AtomPlaneEstimator;
            MySetting = MyAtom.Setting as AtomSettingPlaneEstimator;
            MySettingVM = settingVM;
       
        }
        /// <summary>
        /// Holds the three normal components followed by offset, rotation and tail: six rows after
        /// an update.
        /// </summary>
        public ObservableCollection<PlaneResultDataItemViewModel> PlaneParamDataList { get; set; } = new ObservableCollection<PlaneResultDataItemViewModel>();

        /// <summary>
        /// Holds the used pixel count and the RMS: two rows after an update.
        /// </summary>
        public ObservableCollection<PlaneResultDataItemViewModel> CaculateParamDataList { get; set; } = new ObservableCollection<PlaneResultDataItemViewModel>();

        public void UpdateResultData()
        {
            // The collections are changed inside ServiceManager.MainDispatcher.Invoke, so views
            // bound to them see the changes on that dispatcher's thread.
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                var res = MyAtom.FitPlaneResult;
                // Clearing first keeps repeated updates from appending duplicate rows.
                PlaneParamDataList.Clear();
                CaculateParamDataList.Clear();
                // The format 0.000 rounds to three decimals; for example, a normal component of
                // 0.70712 shows as 0.707.
                PlaneParamDataList.Add(new PlaneResultDataItemViewModel()
                {
                    Name = TranslateHelper.Translate("X"),
                    Value = res.planeNormalX.ToString("0.000")
                });
                PlaneParamDataList.Add(new PlaneResultDataItemViewModel()
                {
                    Name = TranslateHelper.Translate("Y"),
                    Value = res.planeNormalY.ToString("0.000")
                });
                PlaneParamDataList.Add(new PlaneResultDataItemViewModel()
                {
                    Name = TranslateHelper.Translate("Z"),
                    Value = res.planeNormalZ.ToString("0.000")
                });

                PlaneParamDataList.Add(new PlaneResultDataItemViewModel()
                {
                    Name = TranslateHelper.Translate("Atom.PlaneEstimator.Result.Offset"),
                    Value = res.offset.ToString("0.000")
                });
                PlaneParamDataList.Add(new PlaneResultDataItemViewModel()
                {
                    Name = TranslateHelper.Translate("Atom.PlaneEstimator.Result.Rotation"),
                    Value = res.rotation.ToString("0.000")
                });
                PlaneParamDataList.Add(new PlaneResultDataItemViewModel()
                {
                    Name = TranslateHelper.Translate("Atom.PlaneEstimator.Result.Tail"),
                    Value = res.tail.ToString("0.000")
                });
                // Format 0 prints the count with no decimal places.
                CaculateParamDataList.Add(new PlaneResultDataItemViewModel()
                {
                    Name = TranslateHelper.Translate("Atom.PlaneEstimator.Result.PixelCount"),
                    Value = res.usedPxlCount.ToString("0")
                });
                CaculateParamDataList.Add(new PlaneResultDataItemViewModel()
                {
                    Name = TranslateHelper.Translate("Atom.PlaneEstimator.Result.RMS"),
                    Value = res.rms.ToString("0.000")
                });
            });
        }
    }
}
