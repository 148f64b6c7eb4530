/*
 * Implements ICommand on a named view model. The execute, post-execute and can-execute delegates
 * are set at construction, and Execute runs them in that order only when CanExecute allows it.
 * CanExecute checks IsEnabled first and then the optional predicate. A change of IsEnabled raises
 * CanExecuteChanged. Exceptions from the delegates are logged and shown in a message box, or
 * reported as critical when no message box service is registered. The ApiInfo methods expose
 * execution, the enabled state, the translated description and a values map as overridable hooks.
 */
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.ViewModels.RedefineViewModels;
using DALMELIO.Infrastructure.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace DALMELIO.Infrastructure.Commands
{
    public abstract class CommandBase : NamedViewModel, ICommand
    {
        public event EventHandler CanExecuteChanged;
        public event EventHandler Executed;

        public System.Func<object, bool> CanExecuteAction { get; protected set; }
        public System.Action<object> ExecuteAction { get; protected set; }
        public System.Action<object> PostExecuteAction { get; protected set; }

        protected CommandBase(string id, Action<object> executeMethod, Action<object> postExecuteMethod, Func<object, bool> canExecuteMethod = null,
            string description= null)
            : this(id, description)
        {
            // The delegate-taking constructors require an execute delegate. The id-only
            // constructor leaves all three delegates null; in that case Execute only runs the
            // executing and executed hooks.
            if (executeMethod == null)
            {
                Logger.WriteLineError("The executeMethod delegates can't be null.");
                throw new ArgumentNullException("executeMethod", String.Format("The executeMethod delegates can't be null."));
            }

            ExecuteAction = executeMethod;
            PostExecuteAction = postExecuteMethod;
            CanExecuteAction = canExecuteMethod;
        }

        protected CommandBase(string id, string description=null)
            : base(id)
        {
            if (String.IsNullOrEmpty(id))
                throw new ArgumentNullException("id", String.Format("Id if CommandBase must not null or empty."));

            // When no description is given, the id doubles as the description, so id "Save" gives
            // description "Save".
            Description = String.IsNullOrEmpty(description) ? id : description;
        }

        /// <summary>
        /// Raises the CanExecuteChanged event to stop the command from being executed.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Executes the wrapped delegates located in the parent class.
        /// </summary>
        /// <param name="parameter">The delegate execution parameter.</param>
        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                // Commands named exactly "MouseMove", or whose names contain "TouchMove" or
                // "DragDelta", never write an audit entry. While the static debug flag is false,
                // neither do other names containing "Mouse".
                bool skipWriteLog = Name == "MouseMove" || Name != null && (Name.Contains("TouchMove") || Name.Contains("DragDelta"));

                AuditTrial auditTrial = null;
                if (!skipWriteLog && ( _debugMouseCommand || !Name.Contains("Mouse")))
                {
                    auditTrial = new AuditTrial("Execute command {0}", Name);
                }
                // OnExecuting runs outside the try block, so an exception from an override reaches
                // the caller instead of the message box.
                OnExecuting(parameter);
                try
                {
                    if (ExecuteAction != null)
                        ExecuteAction(parameter);
                    if (PostExecuteAction != null)
                        PostExecuteAction(parameter);
                    // Executed fires only after both delegates return normally; a throw in either
                    // one skips it.
                    OnExecuted(parameter);
                }
                catch (Exception ex)
                {
                    Logger.WriteLineError("CommandBase.Execute. ex:{0}", ex);
                    IMessageBoxService messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
                    if (messageService != null)
                        messageService.ShowMessageBox("Error", ex.Message, MessageBoxButtonEnum.OK, true);
                    else
                        ServiceManager.Instance.GetService<IExceptionReporter>().ReportCriticalException(ex);
                }
                if (!skipWriteLog && (_debugMouseCommand || !Name.Contains("Mouse")))
                {
                    // This runs after the catch, so the audit trail created above is disposed even
                    // when a delegate threw.
                    if (auditTrial != null)
                        auditTrial.Dispose();
                }
            }
        }

        protected virtual void OnExecuting(object parameter)
        {

        }

        protected virtual void OnExecuted(object parameter)
        {
            EventHandler handler = Executed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public virtual bool CanExecute(object parameter)
        {
            //所有的命令在我们没有指定canExecute的情况下默认为可用状态
            if (!IsEnabled)
                return false;
            Func<object, bool> handler = CanExecuteAction;
            // A missing predicate counts as executable, so with a null CanExecuteAction the result
            // depends on IsEnabled alone.
            return handler == null || handler(parameter);
        }

        protected override void OnIsEnabledChanged()
        {
            // Notifies CanExecuteChanged subscribers whenever IsEnabled changes, before the base
            // class runs its own handling.
            RaiseCanExecuteChanged();

            base.OnIsEnabledChanged();
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(parameter);
        }

        void ICommand.Execute(object parameter)
        {
            Execute(parameter);
        }


        public virtual void ExecuteApiInfo(object value)
        {
            Execute(value);
        }

        public virtual bool GetApiInfoCanExecute()
        {
            return CanExecute(null);
        }

        public virtual string GetApiInfoDisplayValue()
        {
            return null;
        }

        public virtual string GetApiInfoDescription()
        {
            return TranslateHelper.Translate(this.Description, true, false);
        }

        static Dictionary<string, object> _staticValuesMap;
        public virtual Dictionary<string, object> GetApiInfoValuesMap()
        {
            // Built on the first call and then returned on every later call, so all callers of
            // this base implementation get the same dictionary object.
            return _staticValuesMap ?? (_staticValuesMap = new Dictionary<string, object>
            {
                {"Click", null}
            });
        }


        /// <summary>
        /// Static and false, so audit logging stays off for every command whose name contains
        /// "Mouse".
        /// </summary>
        static bool _debugMouseCommand = false;
    }
}
