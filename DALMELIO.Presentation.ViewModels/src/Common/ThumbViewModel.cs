/*
 * Turns the thumb control's drag commands into typed drag callbacks. Each of the three commands
 * unwraps its argument into routed event args, converted by the display manager, and an optional
 * parameter, then passes both to a virtual method that subclasses override. DragDeltaArgs pairs a
 * drag delta with a resize direction.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Input;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Enums;
using System;

namespace DALMELIO.Presentation.ViewModels.Common
{
    public class ThumbViewModel : ViewModel
    {
        private IDisplayManager _displayManager;

        public ThumbViewModel()
        {
            // If this service is null, the handlers pass null event args.
            _displayManager = ServiceManager.Instance.GetService<IDisplayManager>();
            DragStartedCommand = new Command("DragStarted", OnDragStartedCommandExecuted);
            DragDeltaCommand = new Command("DragDelta", DragDeltaCommandExecuted);
            DragCompletedCommand = new Command("DragCompleted", DragCompletedCommandExecuted);
        }

        private void DragCompletedCommandExecuted(object obj)
        {
            // Three argument shapes are accepted. A parameter wrapper supplies both the event args
            // and its own parameter; bare event args give a null parameter; any other object is
            // passed on as the parameter, with null event args.
            object parameter = obj;
            IDragCompletedEventArgs e = null;
            if (obj is ICommandParameterArgs param)
            {
                // The cast gives null if the converted args are not drag-completed args, so
                // overrides must accept a null e.
                e = _displayManager?.CreateIRoutedEventArgsContainer(param.EventArgs) as IDragCompletedEventArgs;
                parameter = param.Parameter;
            }
            else if (obj is EventArgs args)
            {
                e = _displayManager?.CreateIRoutedEventArgsContainer(args) as IDragCompletedEventArgs;
                parameter = null;
            }
            OnDragCompleted(e, parameter);
        }


        private void DragDeltaCommandExecuted(object obj)
        {
            // Unwraps the argument the same way as the drag-completed handler, but casts to
            // drag-delta args.
            object parameter = obj;
            IDragDeltaEventArgs delta = null;
            if (obj is ICommandParameterArgs param)
            {
                delta = _displayManager?.CreateIRoutedEventArgsContainer(param.EventArgs) as IDragDeltaEventArgs;
                parameter = param.Parameter;
            }
            else if (obj is EventArgs args)
            {
                delta = _displayManager?.CreateIRoutedEventArgsContainer(args) as IDragDeltaEventArgs;
                parameter = null;
            }
            OnDragDelta(delta, parameter);
        }

        private void OnDragStartedCommandExecuted(object obj)
        {
            // Unwraps the argument the same way again, casting to drag-started args.
            object parameter = obj;
            IDragStartedEventArgs e = null;
            if (obj is ICommandParameterArgs param)
            {
                e = _displayManager?.CreateIRoutedEventArgsContainer(param.EventArgs) as IDragStartedEventArgs;
                parameter = param.Parameter;
            }
            else if (obj is EventArgs args)
            {
                e = _displayManager?.CreateIRoutedEventArgsContainer(args) as IDragStartedEventArgs;
                parameter = null;
            }
            OnDragStarted(e, parameter);
        }

        public EventHandler<DragDeltaArgs> DragDelta;

        /// <summary>
        /// Empty by default. Overrides receive event args that may be null and a parameter that may
        /// be the raw command argument.
        /// </summary>
        protected virtual void OnDragStarted(IDragStartedEventArgs e, object parameter)
        {
        }


        protected virtual void OnDragDelta(IDragDeltaEventArgs e, object parameter)
        {
        }

        protected virtual void OnDragCompleted(IDragCompletedEventArgs e, object parameter)
        {

        }

        public Command DragStartedCommand { get; }

        public Command DragDeltaCommand { get; }

        public Command DragCompletedCommand { get; }
    }

    public class DragDeltaArgs : EventArgs
    {
        public IDragDeltaEventArgs DragDelta { get; set; }
        public ResizeDirectionEnums ResizeDirection { get; set; }

        public DragDeltaArgs(IDragDeltaEventArgs dragDelta, ResizeDirectionEnums resizeDirection)
        {
            DragDelta = dragDelta;
            ResizeDirection = resizeDirection;
        }



    }
}
