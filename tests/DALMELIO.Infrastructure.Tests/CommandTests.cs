using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.DataTypes;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.ViewModels.RedefineViewModels;
using Xunit;

namespace DALMELIO.Infrastructure.Tests
{
    /// <summary>
    /// Commands run their delegates only while enabled and deliver failures to the registered
    /// message service. The service registry is process-wide, so these tests share one class.
    /// </summary>
    public class CommandTests
    {
        [Fact]
        public void ButtonRunsItsActionsOnlyWhileEnabledAndAllowed()
        {
            var calls = new List<string>();
            bool allowed = true;
            var command = new ButtonCommand("Save", p => calls.Add("execute " + p), p => calls.Add("post"), p => allowed);
            command.Executed += (s, e) => calls.Add("executed");

            command.Execute(1);
            allowed = false;
            command.Execute(2);
            allowed = true;
            command.IsEnabled = false;
            command.Execute(3);

            Assert.Equal(new[] { "execute 1", "post", "executed" }, calls);
            Assert.False(command.CanExecute(null));
            Assert.Equal("Save", command.Description);
        }

        [Fact]
        public void EnabledChangesAskBoundControlsToRequery()
        {
            var command = new Command("Run", p => { });
            var raised = new List<string>();
            command.CanExecuteChanged += (s, e) => raised.Add("CanExecuteChanged");
            command.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            command.IsEnabled = false;
            command.IsEnabled = false;

            Assert.Equal(new[] { "CanExecuteChanged", "IsEnabled" }, raised);
        }

        [Fact]
        public void FailureGoesToTheMessageBoxElseToTheExceptionReporter()
        {
            var messages = new FakeMessageBox();
            var reporter = new FakeReporter();
            bool posted = false;
            var command = new ButtonCommand("Fail", p => throw new InvalidOperationException("broken"), p => { posted = true; });
            try
            {
                ServiceManager.Instance.RegisterService(typeof(IMessageBoxService), messages);
                ServiceManager.Instance.RegisterService(typeof(IExceptionReporter), reporter);
                command.Execute(null);
                Assert.Equal("Error|broken|" + MessageBoxButtonEnum.OK, messages.Shown);
                Assert.Null(reporter.Reported);

                ServiceManager.Instance.RegisterService(typeof(IMessageBoxService), null);
                command.Execute(null);
                Assert.Equal("broken", reporter.Reported.Message);
                Assert.False(posted);
            }
            finally
            {
                ServiceManager.Instance.RegisterService(typeof(IMessageBoxService), null);
                ServiceManager.Instance.RegisterService(typeof(IExceptionReporter), null);
            }
        }

        [Fact]
        public void CommandNeedsAnIdAndAnExecuteMethod()
        {
            Assert.Throws<ArgumentNullException>(() => new Command("", p => { }));
            Assert.Throws<ArgumentNullException>(() => new Command("Id", null));
        }

        [Fact]
        public void ToggleReportsItsStateAndKeepsItsOwnValuesMap()
        {
            var toggle = new ToggleCommand("Light");
            int changes = 0;
            toggle.IsCheckedChanged += (s, e) => changes++;

            toggle.IsChecked = true;
            toggle.IsChecked = true;

            Assert.Equal(1, changes);
            Assert.Equal("Checked", toggle.GetApiInfoDisplayValue());
            Assert.True(toggle.GetApiInfoValuesMap().ContainsKey("Toggle"));
            Assert.True(new ButtonCommand("Other").GetApiInfoValuesMap().ContainsKey("Click"));
        }

        private class FakeReporter : IExceptionReporter
        {
            public Exception Reported;
            public void ReportCriticalException(Exception exception) => Reported = exception;
        }

        private class FakeMessageBox : IMessageBoxService
        {
            public string Shown;
            public event EventHandler<CreatingMessageBoxArg> MessageBoxCreating { add { } remove { } }
            public MessageBoxResultExtend ShowMessageBox(string title, string info, MessageBoxButtonEnum buttonType, bool localization = true, IRootWindow ownerWindow = null)
            {
                Shown = title + "|" + info + "|" + buttonType;
                return default(MessageBoxResultExtend);
            }
            public MessageBoxResultExtend ShowMessageBox(string title, string info, MessageBoxButtonEnum buttonType) => throw new NotSupportedException();
            public MessageBoxResultExtend ShowMessageBox(string title, string info, string ownerWindowName, MessageBoxButtonEnum buttonType, bool localization) => throw new NotSupportedException();
            public MessageBoxResultExtend ShowMessageBox(string title, string info, MessageBoxButtonEnum buttonType, bool localization, IRootWindow ownerWindow, MessageBoxButtonEnum? highlightButton) => throw new NotSupportedException();
            public MessageBoxResultExtend ShowMessageBox(string title, string info, MessageBoxButtonEnum buttonType, bool localization, IRootWindow ownerWindow, MessageBoxOption option) => throw new NotSupportedException();
            public SelectionItem ShowMultiChoiceMessageBox(string title, string info, ChoicesViewModel<SelectionItem> multiChoice, bool cancelVisible) => throw new NotSupportedException();
            public void ShowActionMessageBox(IActionMessageBoxController controller) => throw new NotSupportedException();
            public bool CloseMessageBox(MessageBoxResultExtend messageBoxResult, bool safeClose) => throw new NotSupportedException();
            public bool CloseMultiChoiceMessageBox(int index) => throw new NotSupportedException();
            public MessageBoxResultExtend ShowMessageBoxEx(string title, object content, string contentTemplate, MessageBoxButtonEnum buttonType, IRootWindow ownerWindow) => throw new NotSupportedException();
            public MessageBoxResultExtend ShowMessageBoxEx(string title, object content, string contentTemplate, string ownerWindowName, MessageBoxButtonEnum buttonType) => throw new NotSupportedException();
            public MessageBoxResultExtend ShowMessageBoxEx(string title, object content, string contentTemplate, MessageBoxButtonEnum buttonType, IRootWindow ownerWindow, MessageBoxButtonEnum? highlightButton) => throw new NotSupportedException();
            public MessageBoxResultExtend ShowMessageBoxEx(string title, object content, string contentTemplate, MessageBoxButtonEnum buttonType, IRootWindow ownerWindow, MessageBoxOption option) => throw new NotSupportedException();
            public MessageBoxResultExtend ShowMessageBoxEx(string title, object content, string contentTemplate, MessageBoxButtonEnum buttonType, string ownerWindowName, MessageBoxOption option) => throw new NotSupportedException();
        }
    }
}
