/*
 * Turns drag gestures on a resize thumb into calls on the resize controller passed to the
 * constructor. Each drag delta hands the controller the horizontal and vertical change and a
 * direction read from the command parameter. Drag completion then tells the controller to end the
 * operation.
 */
namespace DALMELIO.Presentation.ViewModels.DiagramDesigner
{
    using DALMELIO.Infrastructure.Input;
    using DALMELIO.Core.DataTypes;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Models.Base.Specific.Enums;
    using DALMELIO.Presentation.ViewModels.Common;
    
    /// <summary>
    /// DesignerCellResizeViewModel.    
    /// </summary>
    public class DesignerCellResizeViewModel : ThumbViewModel
    {
        private IDisplayElementResizeController _controler;

        /// <summary>
        /// DesignerCellResizeViewModel 생성자 입니다.
        /// </summary>
        /// <param name="controler"> IDisplayElementResizeController</param>
        public DesignerCellResizeViewModel(IDisplayElementResizeController controler)
        {
            this._controler = controler;
        }

        /// <summary>
        /// Method on drag completed.
        /// </summary>
        /// <param name="e"> IDragCompletedEventArgs</param>
        /// <param name="parameter"> Parameter</param>
        protected override void OnDragCompleted(IDragCompletedEventArgs e, object parameter)
        {
            // raise event
            base.OnDragCompleted(e, parameter);

            // End runs only after the base handler has finished its own completion work.
            this._controler.End();
        }

        /// <summary>
        /// Method on drag delta.
        /// </summary>
        /// <param name="e"> IDragDeltaEventArgs</param>
        /// <param name="parameter"> Parameter</param>
        protected override void OnDragDelta(IDragDeltaEventArgs e, object parameter)
        {
            // Only a note that is selected is resized; any other data context, or an unselected
            // note, leaves this delta doing nothing except marking the event.
            NoteViewModel note = e.GetSourceDataContext() as NoteViewModel;
            if (note != null && note.IsSelected)
            {
                // The parameter must be a boxed ResizeDirectionEnums; null or any other type skips
                // the resize.
                if (parameter is ResizeDirectionEnums)
                {
                    ResizeDirectionEnums direction = (ResizeDirectionEnums)parameter;
                    // The note is wrapped in a one-element array, and DSize.Empty is passed as the
                    // size argument.
                    this._controler?.Resize(new INote[] { note.Note }, e.HorizontalChange, e.VerticalChange, direction, DSize.Empty);
                }
            }
            // Reached on every path, so the event is marked handled even when nothing was resized.
            e.SetHandle(true);
        }
    }
}
