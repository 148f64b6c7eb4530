/*
 * Wraps one point of a grey-value mapping curve as an editable table row. Edits are checked
 * against the parent page's axis maxima and, for source values, against the neighbouring points.
 * Accepted values go straight into the wrapped `PixelMapData`, and after every edit attempt the
 * parent is asked to redraw its polyline.
 */
using System;
using DALMELIO.Algorithm.Wrapper.Tool.PixelMap;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Algorithm.ViewModels.PixelMap
{
    public class PixelMapDataViewModel : ViewModel
    {
        /// <summary>
        /// The wrapped point. Setters write into it directly, so any other holder of the same
        /// object sees the changes.
        /// </summary>
        public readonly PixelMapData PixelMapData;

        public PixelMapDataViewModel(PixelMapData pixelMapData, AtomPixelMapParamPageViewModel vm)
        {
            PixelMapData = pixelMapData;
            viewModel = vm;
        }
        /// <summary>
        /// The parent page, which supplies the axis maxima and the neighbouring rows and redraws
        /// the curve.
        /// </summary>
        private readonly AtomPixelMapParamPageViewModel viewModel;
        /// <summary>
        /// 对应的行数
        /// </summary>
        public int Index
        {
            get => PixelMapData.Index;

            set
            {
                PixelMapData.Index = value;
                RaisePropertyChanged(nameof(Index));
            }
        }

        /// <summary>
        /// 源灰度值
        /// </summary>
        public ushort SourceGreyValue
        {
            get => PixelMapData.SourceGreyValue;
            // A point whose source value is currently 0 or the X maximum is locked, so the two
            // ends of the curve cannot move horizontally.
            set
            {
                if (PixelMapData.SourceGreyValue == 0 ||
                    PixelMapData.SourceGreyValue == viewModel.PixelValueXMax)
                    return;

                if (_checkSourceGreyValueValid(value))
                {
                    PixelMapData.SourceGreyValue = value;
                    RaisePropertyChanged(nameof(SourceGreyValue));
                    RaisePropertyChanged(nameof(ToolTip));
                }
                // Called whether or not the value was accepted.
                viewModel.UpdatePolyline();
            }
        }

        /// <summary>
        /// 目标灰度值
        /// </summary>
        public ushort TargetGreyValue
        {
            get => PixelMapData.TargetGreyValue;
            set
            {
                // The target value is checked only against the Y range; it need not rise or fall
                // from point to point.
                if (_checkTargetGreyValueValid(value))
                {
                    PixelMapData.TargetGreyValue = value;
                    RaisePropertyChanged(nameof(TargetGreyValue));
                    RaisePropertyChanged(nameof(ToolTip));
                }
                viewModel.UpdatePolyline();
            }
        }

        private bool isSelected;
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Starts as true.
        /// </summary>
        private bool canDelete = true;
        /// <summary>
        /// 是否删除按钮可用
        /// </summary>
        public bool CanDelete
        {
            get => canDelete;
            set
            {
                canDelete = value;
                RaisePropertyChanged(nameof(CanDelete));
            }
        }

        /// <summary>
        /// 提示文本
        /// </summary>
        public string ToolTip => $"{Infrastructure.Utilities.TranslateHelper.Translate(@"AtomPixelMap.SourceGreyValue")}: {SourceGreyValue}, {Infrastructure.Utilities.TranslateHelper.Translate(@"AtomPixelMap.TargetGreyValue")}: {TargetGreyValue}";

        /// <summary>
        /// A source value is accepted only if it does not exceed the X maximum and lies strictly
        /// between the neighbours' source values, so source values stay strictly increasing. With
        /// neighbours at 10 and 50, a value of 30 passes, while 10 or 50 fails. A missing neighbour
        /// skips its side of the check.
        /// </summary>
        private bool _checkSourceGreyValueValid(ushort newValue)
        {
            if (newValue > viewModel.PixelValueXMax || newValue < 0)
                return false;

            var pair = viewModel.GetAdjacentElements(this);

            if(pair.Item1 != null)
            {
                if (newValue <= pair.Item1.SourceGreyValue)
                    return false;
            }

            if(pair.Item2 != null)
            {
                if (newValue >= pair.Item2.SourceGreyValue)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Accepts any value up to `PixelValueYMax`.
        /// </summary>
        private bool _checkTargetGreyValueValid(ushort newValue)
        {
            if (newValue > viewModel.PixelValueYMax || newValue < 0)
                return false;

            return true;
        }
    }
}
