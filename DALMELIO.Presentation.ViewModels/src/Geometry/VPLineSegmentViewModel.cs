/*
 * Wraps a VPLineSegment model and exposes both end points as separate coordinates, plus a bindable
 * command that swaps them. The coordinate setters follow the shared pattern: skip equal values,
 * write the model, raise PropertyChanged, then raise GeometryViewModelChanged in Pose mode. The
 * command calls ExchangeStartEnd, which works only through those setters. OnClean passes cleanup
 * on to the command.
 */
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    /// <summary>
    /// 线段的视图模型
    /// </summary>
    public class VPLineSegmentViewModel : VPGeometryViewModel
    {
        /// <summary>
        /// <see cref="VPLineSegmentViewModel"/> 构造函数
        /// </summary>
        /// <param name="lineSegment">关联的线段</param>
        public VPLineSegmentViewModel(VPLineSegment lineSegment) : base(lineSegment)
        {
            // A command is created per instance and named after ExchangeStartEnd; the Description
            // string is passed as given.
            ExchangeStartEndCommand = new ButtonCommand(nameof(ExchangeStartEnd),OnExchangeStartEndCommandExecuted)
            {
                Description = "Atom.Algorithm2D.ExchangeStartEnd"
            };
        }

        /// <summary>
        /// 交换起始点， 命令
        /// </summary>
        public ButtonCommand ExchangeStartEndCommand { get; }

        /// <summary>
        /// 关联的线段
        /// </summary>
        public VPLineSegment LineSegment => Geometry as VPLineSegment;

        /// <summary>
        /// 获取和设置起始点 X坐标
        /// </summary>
        public double StartX
        {
            get => LineSegment.StartX;
            set
            {
                if (LineSegment.StartX == value)
                    return;

                LineSegment.StartX = value;
                RaisePropertyChanged(nameof(StartX));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// 获取和设置起始点 Y坐标
        /// </summary>
        public double StartY
        {
            get => LineSegment.StartY;
            set
            {
                if (LineSegment.StartY == value)
                    return;

                LineSegment.StartY = value;
                RaisePropertyChanged(nameof(StartY));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// 获取和设置终止点 X坐标
        /// </summary>
        public double EndX
        {
            get => LineSegment.EndX;
            set
            {
                if (LineSegment.EndX == value)
                    return;

                LineSegment.EndX = value;
                RaisePropertyChanged(nameof(EndX));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// 获取和设置终止点 Y坐标
        /// </summary>
        public double EndY
        {
            get => LineSegment.EndY;
            set
            {
                if (LineSegment.EndY == value)
                    return;

                LineSegment.EndY = value;
                RaisePropertyChanged(nameof(EndY));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <inheritdoc/>
        public override void FitToRect(VPRect rect,VPTransform transformFormPixel)
        {
            // After the model fits itself, all four coordinates are raised, but no
            // GeometryViewModelChanged event is sent.
            LineSegment.FitToRect(rect,transformFormPixel);
            RaisePropertyChanged(nameof(StartX));
            RaisePropertyChanged(nameof(StartY));
            RaisePropertyChanged(nameof(EndX));
            RaisePropertyChanged(nameof(EndY));
        }

        private void OnExchangeStartEndCommandExecuted(object obj)
        {
            ExchangeStartEnd();
        }

        /// <summary>
        /// 交换起始点和终止点
        /// </summary>
        public void ExchangeStartEnd()
        {
            // Swapping through the setters means each coordinate that actually changes is written
            // and notified on its own. A listener sees up to four Pose events, and between them
            // the start and end briefly share a coordinate. For start (1, 2) and end (5, 2), only
            // StartX and EndX change; the Y setters see equal values and do nothing.
            double tempStartX = StartX;
            StartX = EndX;
            EndX = tempStartX;

            double tempStartY = StartY;
            StartY = EndY;
            EndY = tempStartY;
        }
        protected override void OnClean()
        {
            // Base cleanup runs first, then the command's own Clean.
            base.OnClean();
            ExchangeStartEndCommand?.Clean();
        }
    }
}
