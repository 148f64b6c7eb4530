/*
 * Tracks whether a slider drag is in progress through two commands: DragStartCommand sets
 * IsDragging and DragCompleteCommand clears it. Subclasses override the two handlers to act at the
 * start or end of a drag, and call the base so IsDragging stays correct.
 */
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.Common
{
    /// <summary>
    /// 滑动拖拽的ViewModel
    /// </summary>
    public class SlideDragViewModel : ViewModel, ISlideDrag
    {
        public SlideDragViewModel()
        {
            DragStartCommand = new Command("DragStart", OnDragStartedExecuted);
            DragCompleteCommand = new Command("DragCompleted", OnDragCompleteExecuted);
        }

        #region ISlideDrag 成员

        /// <summary>
        /// 正在拖拽值
        /// </summary>
        public bool IsDragging { get; protected set; }

        /// <summary>
        /// 延迟上传值
        /// </summary>
        public bool IsDelayUploadValue { get; set; }

        #endregion

        public System.Windows.Input.ICommand DragStartCommand { get; }

        public System.Windows.Input.ICommand DragCompleteCommand { get; }

        /// <summary>
        /// 拖拽完成参数
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void OnDragCompleteExecuted(object obj)
        {
            // RangeViewModel calls this base first, so IsDragging is already false when it raises
            // the delayed value.
            IsDragging = false;
        }

        /// <summary>
        /// 开始拖拽参数
        /// </summary>
        /// <param name="obj"></param>
        protected virtual void OnDragStartedExecuted(object obj)
        {
            IsDragging = true;
        }
    }
}
