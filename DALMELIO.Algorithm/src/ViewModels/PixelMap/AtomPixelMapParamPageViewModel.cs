/*
 * Edits a grey-value mapping as an ordered list of benchmark points, each pairing a source grey
 * value with a target grey value. PixelMapDatas holds one view model per entry of
 * _setting.Benchmarks in the same order, and add and delete change both lists together so they
 * stay aligned. Dragging goes through View_MovePoint, which scales the view offset to the axis
 * ranges and clamps it. A histogram of the atom's input is kept for drawing behind the points.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DALMELIO.Algorithm.Models.PixelMap;
using DALMELIO.Algorithm.Wrapper.Tool.Histogram;
using DALMELIO.Algorithm.Wrapper.Tool.PixelMap;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Algorithm.ViewModels.PixelMap
{
    /// <summary>   
    /// 自定义像素映射definition (define custom pixel mapping)
    /// </summary>
    public partial class AtomPixelMapParamPageViewModel : AtomAlgoSettingPageViewModel
    {
        public override string DataTemplateKey => "AtomAlgo.PixelMap.ParamPage.DataTemplate";

        /// <summary>
        /// Set by the constructor and read by most methods; _setting.Benchmarks is the model list
        /// that PixelMapDatas mirrors.
        /// </summary>
        private AtomPixelMap _atom;
        private AtomSettingPixelMap _setting;

        private PixelMapDataViewModel selectedPMData;

        public int LinearPointNumber
        {
            get => _setting.LinearPointNumber;
            set
            {
                _setting.LinearPointNumber = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 线性增长扫描图中线方程 (Scanning chart mid-line equation of linear growth)
        /// </summary>
        public ButtonCommand GenerateBenchmark_Linear_Command { get; set; }

        /// <summary>
        /// 量化增长扫描图中线方程 (Scanning chart mid-line equation of quantitative growth)
        /// </summary>
        public ButtonCommand GenerateBenchmark_Quantization_Command { get; set; }

        /// <summary>
        /// 增加标靶 (Add target)
        /// </summary>
        public ButtonCommand AddPoint_Command { get; set; }

        /// <summary>
        /// 删除标靶 (Delete target)
        /// </summary>
        public ButtonCommand DeletePoint_Command { get; set; }

        /// <summary>
        /// 基准点 (benchmark)
        /// </summary>
        public ObservableCollection<PixelMapDataViewModel> PixelMapDatas { get; set; } = new ObservableCollection<PixelMapDataViewModel>();
        /// <summary>
        /// Assigning null is ignored, so once a point is selected the selection can move but never
        /// clear. The previous point's IsSelected flag is reset before the new one is set.
        /// </summary>
        public PixelMapDataViewModel SelectedPMData
        {
            get => selectedPMData;
            set
            {
                if (value == null)
                    return;
                if (selectedPMData != null)
                    selectedPMData.IsSelected = false;
                selectedPMData = value;
                selectedPMData.IsSelected = true;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 直方图 (Histogram)
        /// </summary>
        public ObservableCollection<VPPoint> Histograms { get; set; } = new ObservableCollection<VPPoint>();

        /// <summary>
        /// 像素X轴最大值 (Maximum X-axis  pixel value)
        /// </summary>
        public double PixelValueXMax { get; set; } = 255;
        /// <summary>
        /// 像素Y轴最大值 (Maximum Y-axis pixel value)
        /// </summary>
        public double PixelValueYMax { get; set; } = 255;

        /// <summary>
        /// 清除 (Clear)
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            Histograms.Clear();
            PixelMapDatas.Foreach(x => x.Clean());
            PixelMapDatas.Clear();
        }

        /// <summary>
        /// The SelectedPMData setter already moves the IsSelected flag. Passing null leaves the
        /// current point selected.
        /// </summary>
        public void SetSelectedPMData(PixelMapDataViewModel pmData)
        {
            if (SelectedPMData != null)
                SelectedPMData.IsSelected = false;
            SelectedPMData = pmData;
            SelectedPMData.IsSelected = true;
        }

        public AtomPixelMapParamPageViewModel(AtomAlgoSettingViewModelBase parent, AtomPixelMap atom, AtomSettingPixelMap setting)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType = AlgoPageViewModelType.AlgoSetting;
            GenerateBenchmark_Linear_Command = new ButtonCommand(TranslateHelper.Translate("AtomPixelMap.GenerateBenchmark_Linear_Command"), GenerateBenchmark_Linear)
            { Icon = IconEnum.Refresh, IsShowText = true };
            GenerateBenchmark_Quantization_Command = new ButtonCommand(TranslateHelper.Translate("AtomPixelMap.GenerateBenchmark_Quantization_Command"), GenerateBenchmark_Quantization)
            { Icon = IconEnum.Refresh, IsShowText = true };
            AddPoint_Command = new ButtonCommand(TranslateHelper.Translate("AtomPixelMap.AddPoint_Command"), AddPoint)
            { Icon = IconEnum.Add, IsShowText = false };
            DeletePoint_Command = new ButtonCommand(TranslateHelper.Translate("AtomPixelMap.DeletePoint_Command"), DeletePoint)
            { Icon = IconEnum.Delete, IsShowText = false };

            // These must be set before InitBenchmarkDatas and UpdateHistograms, which read
            // _setting and _atom.
            Parent = parent;
            _atom = atom;
            _setting = setting;

            InitBenchmarkDatas();
            UpdateHistograms();
        }

        /// <summary>
        /// Rebuilds the curve from the atom's histogram; when GetHistogram returns false, the curve
        /// stays empty.
        /// </summary>
        public void UpdateHistograms()
        {
            Histograms.Clear();

            if (_atom.GetHistogram(out HistogramResult result))
            {
                var max = result.Histogram.Max();
                // Bins are scaled so the tallest reaches 60% of PixelValueXMax. With a peak of
                // 1000 and an X max of 255, rate is 0.255 and that bin plots at 1000 × 0.255 × 0.6
                // = 153.
                var rate = PixelValueXMax / max;

                for (int i = 0; i < result.HistogramSize; i++)
                {
                    double value = result.Histogram[i] * rate * 0.6;
                    Histograms.Add(new VPPoint(i, value));
                }
            }
        }

        /// <summary>
        /// 基准点删除 (Benchmark deletion)
        /// </summary>
        /// <param name="obj"></param>
        private void DeletePoint(object obj)
        {
            // The first and last points are the fixed ends of the mapping and cannot be removed,
            // so a deletable point exists only with three or more entries.
            if (SelectedPMData == null || SelectedPMData.Index == 0 || SelectedPMData.Index == PixelMapDatas.Count - 1)
                return;

            if (SelectedPMData != null && PixelMapDatas.Count > 2)
            {
                // Only the neighbour is used here. For a middle point it is the next one, which
                // becomes the selection after removal.
                GetNearData(out var nearData, out var deleteIndex);

                var deleteData = SelectedPMData.PixelMapData;

                // Removing from the model list and the view-model list together keeps them
                // aligned; UpdateBenchmarkIndex then renumbers the rest.
                _setting.Benchmarks.Remove(deleteData);

                PixelMapDatas.Remove(SelectedPMData);
                UpdateBenchmarkIndex();

                SelectedPMData = PixelMapDatas.FirstOrDefault(x => x.PixelMapData == nearData);
                RaisePropertyChanged(nameof(PixelMapDatas));
            }
        }

        /// <summary>
        /// 增加基准点 (Add datum point)
        /// </summary>
        /// <param name="obj"></param>
        private void AddPoint(object obj)
        {
            // With nothing selected, the new point is placed relative to the first point.
            if (SelectedPMData == null)
                SelectedPMData = PixelMapDatas.FirstOrDefault();

            if (SelectedPMData != null)
            {
                GetNearData(out var nearData, out var insertIndex);

                var selectedData = SelectedPMData.PixelMapData;
                // The new point sits midway between the selected point and its neighbour, using
                // integer division. Selected 100→50 and next 200→150 give 150→100, inserted right
                // after the selected point. Index is provisional until UpdateBenchmarkIndex
                // renumbers the view models.
                PixelMapData newData = new PixelMapData()
                {
                    Index = PixelMapDatas.Count,
                    SourceGreyValue = (ushort)((selectedData.SourceGreyValue + nearData.SourceGreyValue) / 2),
                    TargetGreyValue = (ushort)((selectedData.TargetGreyValue + nearData.TargetGreyValue) / 2),
                }; 

                _setting.Benchmarks.Insert(insertIndex, newData);
                PixelMapDatas.Insert(insertIndex, new PixelMapDataViewModel(newData, this));

                UpdateBenchmarkIndex();
                RaisePropertyChanged(nameof(PixelMapDatas));    
            }
        }

        /// <summary>
        /// The first point pairs with entry 1 and inserts at 1. The last point pairs with the one
        /// before it and inserts before itself. Any other point pairs with the next one and inserts
        /// after itself. At least two entries are needed.
        /// </summary>
        private void GetNearData(out PixelMapData nearData, out int insertIndex)
        {
            nearData = null;
            insertIndex = 0;

            int selectedIndex = PixelMapDatas.IndexOf(SelectedPMData);
            if(selectedIndex == 0)
            {
                insertIndex = 1;
                nearData = PixelMapDatas[1].PixelMapData;
            }
            else if (selectedIndex == PixelMapDatas.Count - 1)
            {
                insertIndex = selectedIndex;
                nearData = PixelMapDatas[selectedIndex-1].PixelMapData;
            }
            else 
            {
                insertIndex = selectedIndex + 1;
                nearData = PixelMapDatas[selectedIndex+1].PixelMapData;
            }
        }

        /// <summary>
        /// The first tuple item is the entry at index − 1 and the second the entry at index + 1.
        /// Either is null at the ends, and both are null when pmData is not in the list.
        /// </summary>
        public (PixelMapDataViewModel prevElement,PixelMapDataViewModel nextElement) GetAdjacentElements(PixelMapDataViewModel pmData)
        {
            int index = PixelMapDatas.IndexOf(pmData);
            if (index == -1)
                return (null, null);

            PixelMapDataViewModel nextElement = index > 0 ? PixelMapDatas[index - 1] : null;
            PixelMapDataViewModel prevElement = index < PixelMapDatas.Count - 1 ? PixelMapDatas[index + 1] : null;

            return (nextElement, prevElement);
        }

        /// <summary>
        /// 线性增长扫描 (Linear Growth Scan)
        /// </summary>
        /// <param name="obj"></param>
        private void GenerateBenchmark_Linear(object obj)
        {
            // Has the atom regenerate its points, then rebuilds the page from _setting.Benchmarks.
            var _atom = (AtomPixelMap)Parent.Atom;
            _atom.InitLinearPoints();
            InitBenchmarkDatas();
        }

        private void GenerateBenchmark_Quantization(object obj)
        {
            var _atom = (AtomPixelMap)Parent.Atom;
            _atom.InitQuantizationPoints();
            InitBenchmarkDatas();
        }

        /// <summary>
        /// 初始化基础标靶
        /// </summary>
        public void InitBenchmarkDatas()
        {
            // The X axis spans 0–65535 in 16-bit range mode and 0–255 otherwise; the Y maximum
            // stays at 255.
            if (_setting.Enable16RangeMode == true)
            {
                PixelValueXMax = 65535;
                RaisePropertyChanged(nameof(PixelValueXMax));
            }
            else 
            {
                PixelValueXMax = 255;
                RaisePropertyChanged(nameof(PixelValueXMax));
            }

         
            // Rebuilds one view model per benchmark in model order, renumbers them and selects the
            // first.
            PixelMapDatas.Clear();
            foreach (var data in _setting.Benchmarks)
            {
                PixelMapDatas.Add(new PixelMapDataViewModel(data, this));
            }
            UpdateBenchmarkIndex();
            SelectedPMData = PixelMapDatas.FirstOrDefault();
        }

        /// <summary>
        /// Numbers the view models 0..Count−1 and marks only the two ends as undeletable. First()
        /// and Last() throw on an empty list, so at least one benchmark must exist.
        /// </summary>
        private void UpdateBenchmarkIndex()
        {
            for (int i = 0; i < PixelMapDatas.Count; i++)
            {
                PixelMapDatas[i].Index = i;
                PixelMapDatas[i].CanDelete = true;
            }
            PixelMapDatas.First().CanDelete = false;
            PixelMapDatas.Last().CanDelete = false;
        }

        public void View_MovePoint(Vector offset)
        {
            if (SelectedPMData != null)
            {
                // The view offset is in 0–255 units and is scaled to each axis, so in 16-bit mode
                // a 2-unit horizontal drag becomes 2 × 65535 / 255 = 514. A point at source 0 or
                // at the X maximum moves only vertically.
                if (SelectedPMData.SourceGreyValue == 0 || SelectedPMData.SourceGreyValue == PixelValueXMax)
                {
                    offset.X *= 0;
                    offset.Y *= PixelValueYMax / 255;
                }
                else
                {
                    offset.X *= PixelValueXMax / 255;
                    offset.Y *= PixelValueYMax / 255;
                }

                CheckOffset(ref offset);



                SelectedPMData.SourceGreyValue += (ushort)offset.X;
                SelectedPMData.TargetGreyValue += (ushort)offset.Y;
            }
        }

        /// <summary>
        /// Raises a change notification for PixelMapDatas without changing it, so bindings on the
        /// collection re-read the points.
        /// </summary>
        public void UpdatePolyline()
        {
            RaisePropertyChanged(nameof(PixelMapDatas));
        }

        /// <summary>
        /// 检查偏移值是否合法，如果不合法，修改Offset大小为最小值/最大值
        /// </summary>
        /// <param name="offset">输入Offset，如果可行则不会改变，不可行将会改为最小合法值</param>
        private void CheckOffset(ref Vector offset)
        {
            // 检测Y上限下限
            if (SelectedPMData.TargetGreyValue + offset.Y < 0)
                offset.Y = 0 - SelectedPMData.TargetGreyValue;
            // Together with the preceding check, this keeps the target value within
            // 0..PixelValueYMax.
            if(SelectedPMData.TargetGreyValue + offset.Y> PixelValueYMax)
            {
                offset.Y = PixelValueYMax - SelectedPMData.TargetGreyValue;
            }


            // 检测X上限下限且合法
            var (prev, next) = GetAdjacentElements(SelectedPMData);
            // X must stay strictly between the neighbours. With the previous point at 100, the
            // selected at 120 and an offset of −30, the offset becomes 100 − 120 + 1 = −19 and the
            // point lands at 101. Each branch returns, so only the first violated rule applies.
            if (prev != null && SelectedPMData.SourceGreyValue + offset.X <= prev.SourceGreyValue)
            {
                offset.X = prev.SourceGreyValue - SelectedPMData.SourceGreyValue + 1;
                return;
            }
            if (next != null && SelectedPMData.SourceGreyValue + offset.X >= next.SourceGreyValue)
            {
                offset.X = next.SourceGreyValue - SelectedPMData.SourceGreyValue - 1;
                return;
            }
            if (SelectedPMData.SourceGreyValue + offset.X < 0)
            {
                offset.X = 0 - SelectedPMData.SourceGreyValue;
                return;
            }
            // The absolute bounds 0..PixelValueXMax are checked only when neither neighbour rule
            // fired.
            if (SelectedPMData.SourceGreyValue + offset.X > PixelValueXMax)
            {
                offset.X = PixelValueXMax - SelectedPMData.SourceGreyValue;
                return;
            }
        }
    }
}
