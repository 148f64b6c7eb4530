/*
 * Hosts a VisionPro CogToolBlockEditV2 inside a WPF control, hides several of its toolbar buttons
 * by reflecting on non-public fields, and binds its properties to the DataContext. When the bound
 * ToolBlock changes, the subscriptions move from the previous block's Inputs and Outputs
 * collections to the new block, and the block is then handed to the editor on the main dispatcher;
 * a version counter makes sure only the latest assignment takes effect. Each insert, remove, move
 * or rename in those collections is wrapped in NotifyEventArgs of ValueChangedEventArgs and passed
 * to the matching bound ICommand.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.ToolBlock;

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Reflection;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.CustomEventArgs;
using ToolBarButton = System.Windows.Forms.ToolBarButton;

namespace DALMELIO.CognexExt.UserControls
{
    /// <summary>
    /// ToolBlockEditorContainer.xaml 的交互逻辑
    /// </summary>
    public partial class ToolBlockEditorContainer : UserControl
    {
        /// <summary>
        /// Four shared instances, one per kind of caller. Object initializers run after the
        /// constructor, so InitControl has already hidden the run button by the time
        /// IsRunButtonVisable = true shows it again on the SetPin instance.
        /// </summary>
        public static ToolBlockEditorContainer InstanceUsedByAtom { get; } = new ToolBlockEditorContainer();
        public static ToolBlockEditorContainer InstanceUsedByAtomCalculation { get; } = new ToolBlockEditorContainer() { NeedRegisterEvents = false };
        public static ToolBlockEditorContainer InstanceUsedByAtomSetPin { get; } = new ToolBlockEditorContainer() { NeedRegisterEvents = false, IsRunButtonVisable = true };
        public static ToolBlockEditorContainer InstanceUsedByHMI { get; } = new ToolBlockEditorContainer();

        public ToolBlockEditorContainer()
        {
            this.InitializeComponent();
            this.InitControl();
            this.InitializeBinding();
        }

        /// <summary>
        /// When false, ToolBlockDataChanged ignores every ToolBlock change, so the editor's Subject
        /// is not updated from the property and no collection events are forwarded.
        /// </summary>
        public bool NeedRegisterEvents { get; set; } = true;

        /// <summary>
        /// Bound one-way to the DataContext's ToolBlock by InitializeBinding, because the metadata
        /// does not request two-way binding; assigning this property locally replaces that binding.
        /// </summary>
        public CogToolBlock ToolBlock
        {
            get { return (CogToolBlock)GetValue(ToolBlockProperty); }
            set { SetValue(ToolBlockProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ToolBlock.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ToolBlockProperty =
            DependencyProperty.Register("ToolBlock", typeof(CogToolBlock), typeof(ToolBlockEditorContainer), new PropertyMetadata(null, new PropertyChangedCallback(ToolBlockDataChanged)));
        /// <summary>
        /// Runs on every change of ToolBlock, including a change to null; the new value then flows
        /// through UpdateToolBlockToEditor.
        /// </summary>
        private static void ToolBlockDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = d as ToolBlockEditorContainer;
            if (target.NeedRegisterEvents)
            {
                target.UpdateToolBlockToEditor(e.NewValue as CogToolBlock);
            }
        }
        /// <summary>
        /// The block whose collection events are currently hooked, kept so the next update can
        /// detach from it.
        /// </summary>
        private CogToolBlock _registeredToolBlock;
        /// <summary>
        /// Incremented on every update; queued editor assignments compare against it and drop
        /// themselves if a newer update has started.
        /// </summary>
        private int _updateVersion;

        /// <summary>
        /// Moves event subscriptions right away on the calling thread, but defers setting the
        /// editor's Subject to a background task that marshals back to the main dispatcher.
        /// </summary>
        private void UpdateToolBlockToEditor(CogToolBlock toolBlock)
        {
            // Detach from the block registered last before attaching to the new one, so a replaced
            // block stops raising commands into this control.
            if (this._registeredToolBlock != null)
            {
                this.UnregisterEvents(this._registeredToolBlock);
            }
            if (toolBlock != null)
            {
                this.RegisterEvents(toolBlock);
            }
            this._registeredToolBlock = toolBlock;
            // Each call captures its own number. For example, if blocks A and B are assigned in
            // quick succession, A gets 1 and B gets 2; when A's dispatcher callback runs, it sees
            // 1 != 2 and returns, so the editor ends up showing B.
            var version = ++this._updateVersion;

            Task.Run(() =>
            {
                // When the new block is null, the block currently in the editor is locked instead,
                // so that clearing the editor waits on the same lock as an assignment would.
                var testTool = toolBlock ?? _editor.Subject;
                if (testTool != null)
                {
                    // Holds the block's monitor for the whole synchronous dispatcher call, so
                    // other code that locks the same block waits until the editor has taken it.
                    lock (testTool)
                    {
                        // Invoke blocks this background task until the UI thread has run the
                        // delegate, which keeps the lock held during the assignment.
                        ServiceManager.MainDispatcher.Invoke(() =>
                        {
                            try
                            {
                                // Checked on the UI thread just before assigning, so a stale
                                // update is discarded even if its task was queued before the newer
                                // one.
                                if (version != this._updateVersion)
                                {
                                    return;
                                }
                                this._editor.Subject = toolBlock;
                            }
                            catch (Exception ex)
                            {
                                // Errors while assigning the Subject are logged only when error
                                // logging is enabled, and otherwise dropped; in both cases the
                                // exception does not leave the task.
                                if (InstanceLogBase.IsErrorEnable)
                                {
                                    RunningLog.WriteError(VPModule.CognexExtWrapper, nameof(ToolBlockEditorContainer), "0x00410A59", $"Set ToolBlock to Editor:{ex}");
                                }
                            }
                        });
                    }
                }
                else
                {
                    // Reached only when both the new block and the editor's current Subject are
                    // null; the editor is cleared only if no newer update has started.
                    if (version == this._updateVersion)
                    {
                        this._editor.Subject = null;
                    }
                }
            });

        }

        // Using a DependencyProperty as the backing store for InputAddedCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty InputAddedCommandProperty =
            DependencyProperty.Register("InputAddedCommand", typeof(ICommand), typeof(ToolBlockEditorContainer), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for InputRemovedCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty InputRemovedCommandProperty =
            DependencyProperty.Register("InputRemovedCommand", typeof(ICommand), typeof(ToolBlockEditorContainer), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for InputMovedCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty InputMovedCommandProperty =
            DependencyProperty.Register("InputMovedCommand", typeof(ICommand), typeof(ToolBlockEditorContainer), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for InputRenamedCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty InputRenamedCommandProperty =
            DependencyProperty.Register("InputRenamedCommand", typeof(ICommand), typeof(ToolBlockEditorContainer), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for OutputAddedCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OutputAddedCommandProperty =
            DependencyProperty.Register("OutputAddedCommand", typeof(ICommand), typeof(ToolBlockEditorContainer), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for OutputRemovedCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OutputRemovedCommandProperty =
            DependencyProperty.Register("OutputRemovedCommand", typeof(ICommand), typeof(ToolBlockEditorContainer), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for OutputMovedCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OutputMovedCommandProperty =
            DependencyProperty.Register("OutputMovedCommand", typeof(ICommand), typeof(ToolBlockEditorContainer), new PropertyMetadata(null));

        // Using a DependencyProperty as the backing store for OutputRenamedCommand.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty OutputRenamedCommandProperty =
            DependencyProperty.Register("OutputRenamedCommand", typeof(ICommand), typeof(ToolBlockEditorContainer), new PropertyMetadata(null));

        /// <summary>
        /// Each command property is bound to a view-model command by InitializeBinding and executed
        /// by the matching collection handler below; when a command is null, its event is not
        /// forwarded.
        /// </summary>
        public ICommand InputAddedCommand
        {
            get { return (ICommand)GetValue(InputAddedCommandProperty); }
            set { SetValue(InputAddedCommandProperty, value); }
        }

        public ICommand InputRemovedCommand
        {
            get { return (ICommand)GetValue(InputRemovedCommandProperty); }
            set { SetValue(InputRemovedCommandProperty, value); }
        }

        public ICommand InputMovedCommand
        {
            get { return (ICommand)GetValue(InputMovedCommandProperty); }
            set { SetValue(InputMovedCommandProperty, value); }
        }

        public ICommand InputRenamedCommand
        {
            get { return (ICommand)GetValue(InputRenamedCommandProperty); }
            set { SetValue(InputRenamedCommandProperty, value); }
        }

        public ICommand OutputAddedCommand
        {
            get { return (ICommand)GetValue(OutputAddedCommandProperty); }
            set { SetValue(OutputAddedCommandProperty, value); }
        }

        public ICommand OutputRemovedCommand
        {
            get { return (ICommand)GetValue(OutputRemovedCommandProperty); }
            set { SetValue(OutputRemovedCommandProperty, value); }
        }

        public ICommand OutputMovedCommand
        {
            get { return (ICommand)GetValue(OutputMovedCommandProperty); }
            set { SetValue(OutputMovedCommandProperty, value); }
        }

        public ICommand OutputRenamedCommand
        {
            get { return (ICommand)GetValue(OutputRenamedCommandProperty); }
            set { SetValue(OutputRenamedCommandProperty, value); }
        }

        private bool _isRunButtonVisable;

        /// <summary>
        /// Setting this stores the flag and immediately shows or hides the editor's run button
        /// through reflection.
        /// </summary>
        public bool IsRunButtonVisable
        {
            get { return this._isRunButtonVisable; }
            set
            {
                this._isRunButtonVisable = value;
                this.SetRunButtonVisibility(value);
            }
        }

        /// <summary>
        /// Relies on CogToolBlockEditV2 having a non-public instance field named tbbRun that holds
        /// a WinForms ToolBarButton; the button's Visible flag is set directly.
        /// </summary>
        private void SetRunButtonVisibility(bool visible)
        {
            FieldInfo fi;
            ToolBarButton tbbRun;
            fi = typeof(CogToolBlockEditV2).GetField("tbbRun", BindingFlags.Instance | BindingFlags.NonPublic);
            tbbRun = fi.GetValue(this._editor) as ToolBarButton;
            if (visible)
            {
                tbbRun.Visible = true;
                return;
            }
            tbbRun.Visible = false;
        }

        /// <summary>
        /// Called from the constructor before the bindings exist. It sets the editor's colours and
        /// hides the run, loop, electric, open, save, save-as and reset toolbar buttons.
        /// </summary>
        private void InitControl()
        {
            this._editor.BackColor = System.Drawing.Color.White;
            this._editor.ForeColor = System.Drawing.Color.Black;
            this.SetRunButtonVisibility(false);

            FieldInfo fi;
            ToolBarButton tbbRun;
            // The same reflection pattern as SetRunButtonVisibility is applied to each further
            // toolbar field by name, reusing the local variables.
            fi = typeof(CogToolBlockEditV2).GetField("tbbLoop", BindingFlags.Instance | BindingFlags.NonPublic);
            tbbRun = fi.GetValue(this._editor) as ToolBarButton;
            tbbRun.Visible = false;
            fi = typeof(CogToolBlockEditV2).GetField("tbbElectric", BindingFlags.Instance | BindingFlags.NonPublic);
            tbbRun = fi.GetValue(this._editor) as ToolBarButton;
            tbbRun.Visible = false;
            fi = typeof(CogToolBlockEditV2).GetField("tbbOpen", BindingFlags.Instance | BindingFlags.NonPublic);
            tbbRun = fi.GetValue(this._editor) as ToolBarButton;
            tbbRun.Visible = false;
            fi = typeof(CogToolBlockEditV2).GetField("tbbSave", BindingFlags.Instance | BindingFlags.NonPublic);
            tbbRun = fi.GetValue(this._editor) as ToolBarButton;
            tbbRun.Visible = false;
            fi = typeof(CogToolBlockEditV2).GetField("tbbSaveAs", BindingFlags.Instance | BindingFlags.NonPublic);
            tbbRun = fi.GetValue(this._editor) as ToolBarButton;
            tbbRun.Visible = false;
            fi = typeof(CogToolBlockEditV2).GetField("tbbReset", BindingFlags.Instance | BindingFlags.NonPublic);
            tbbRun = fi.GetValue(this._editor) as ToolBarButton;
            tbbRun.Visible = false;
        }

        /// <summary>
        /// Does nothing for a null block or when forwarding is disabled. Otherwise it attaches four
        /// handlers to each of the Inputs and Outputs collections.
        /// </summary>
        private void RegisterEvents(CogToolBlock toolBlock)
        {
            if (!this.NeedRegisterEvents || toolBlock == null)
            {
                return;
            }
            // Unregister events before registering events, if registering events multiple times, automatically filter duplicate functions
            this.UnregisterEvents(toolBlock);
            //Input
            toolBlock.Inputs.InsertedItem += this.Inputs_InsertedItem;
            toolBlock.Inputs.MovedItem += this.Inputs_MovedItem;
            toolBlock.Inputs.RemovedItem += this.Inputs_RemovedItem;
            toolBlock.Inputs.TrackedItemNameChanging += this.Inputs_TrackedItemNameChanging;
            //Output
            toolBlock.Outputs.InsertedItem += this.Outputs_InsertedItem;
            toolBlock.Outputs.MovedItem += this.Outputs_MovedItem;
            toolBlock.Outputs.RemovedItem += this.Outputs_RemovedItem;
            toolBlock.Outputs.TrackedItemNameChanging += this.Outputs_TrackedItemNameChanging;
        }

        /// <summary>
        /// Uses the same guard as RegisterEvents, so it detaches nothing while NeedRegisterEvents
        /// is false.
        /// </summary>
        private void UnregisterEvents(CogToolBlock toolBlock)
        {
            if (!this.NeedRegisterEvents || toolBlock == null)
            {
                return;
            }
            //Input
            toolBlock.Inputs.InsertedItem -= this.Inputs_InsertedItem;
            toolBlock.Inputs.MovedItem -= this.Inputs_MovedItem;
            toolBlock.Inputs.RemovedItem -= this.Inputs_RemovedItem;
            toolBlock.Inputs.TrackedItemNameChanging -= this.Inputs_TrackedItemNameChanging;
            //Output
            toolBlock.Outputs.InsertedItem -= this.Outputs_InsertedItem;
            toolBlock.Outputs.MovedItem -= this.Outputs_MovedItem;
            toolBlock.Outputs.RemovedItem -= this.Outputs_RemovedItem;
            toolBlock.Outputs.TrackedItemNameChanging -= this.Outputs_TrackedItemNameChanging;
        }

        /// <summary>
        /// Exposes the hosted editor so callers can work with it directly, for example on instances
        /// that do not follow the ToolBlock property.
        /// </summary>
        public CogToolBlockEditV2 EditorControl
        {
            get
            {
                return this._editor;
            }
        }

        /// <summary>
        /// Each binding has only a path, so its source is the inherited DataContext, which is
        /// expected to expose ToolBlock and eight ToolBlockInput/Output…Command properties.
        /// </summary>
        private void InitializeBinding()
        {
            Binding binding;
            binding = new Binding("ToolBlock");
            this.SetBinding(ToolBlockProperty, binding);

            binding = new Binding("ToolBlockInputAddedCommand");
            this.SetBinding(InputAddedCommandProperty, binding);

            binding = new Binding("ToolBlockInputRemovedCommand");
            this.SetBinding(InputRemovedCommandProperty, binding);

            binding = new Binding("ToolBlockInputMovedCommand");
            this.SetBinding(InputMovedCommandProperty, binding);

            binding = new Binding("ToolBlockInputRenamedCommand");
            this.SetBinding(InputRenamedCommandProperty, binding);

            binding = new Binding("ToolBlockOutputAddedCommand");
            this.SetBinding(OutputAddedCommandProperty, binding);

            binding = new Binding("ToolBlockOutputRemovedCommand");
            this.SetBinding(OutputRemovedCommandProperty, binding);

            binding = new Binding("ToolBlockOutputMovedCommand");
            this.SetBinding(OutputMovedCommandProperty, binding);

            binding = new Binding("ToolBlockOutputRenamedCommand");
            this.SetBinding(OutputRenamedCommandProperty, binding);
        }

        #region ToolBlock Input CollectionEvents

        /// <summary>
        /// An inserted input becomes a change from null to the new terminal. If the inserted item
        /// is not a CogToolBlockTerminal, the new value is null.
        /// </summary>
        private void Inputs_InsertedItem(object sender, CogCollectionInsertEventArgs e)
        {
            var inputTerminal = e.Value as CogToolBlockTerminal;
            var index = e.Index;

            var eventArgs = new NotifyEventArgs<ValueChangedEventArgs<CogToolBlockTerminal>>(
                new ValueChangedEventArgs<CogToolBlockTerminal>(null, inputTerminal));

            InputAddedCommand?.Execute(eventArgs);
        }

        /// <summary>
        /// Forwards only the positions. For example, moving an input from index 2 to index 0
        /// produces old value 2 and new value 0.
        /// </summary>
        private void Inputs_MovedItem(object sender, CogCollectionMoveEventArgs e)
        {
            var oldIndex = e.FromIndex;
            var newIndex = e.ToIndex;

            var eventArgs = new NotifyEventArgs<ValueChangedEventArgs<int>>(
                new ValueChangedEventArgs<int>(oldIndex, newIndex));
            InputMovedCommand?.Execute(eventArgs);
        }

        /// <summary>
        /// A removed input becomes a change from the terminal to null, the reverse of an insert.
        /// </summary>
        private void Inputs_RemovedItem(object sender, CogCollectionRemoveEventArgs e)
        {
            var inputTerminal = e.Value as CogToolBlockTerminal;
            var index = e.Index;

            var eventArgs = new NotifyEventArgs<ValueChangedEventArgs<CogToolBlockTerminal>>(
                new ValueChangedEventArgs<CogToolBlockTerminal>(inputTerminal, null));

            InputRemovedCommand?.Execute(eventArgs);
        }

        /// <summary>
        /// Forwards an input rename as a change from the old name string to the new one.
        /// </summary>
        private void Inputs_TrackedItemNameChanging(object sender, CogCancelChangingEventArgs<string> e)
        {
            // Another handler has already cancelled this rename, so it is not forwarded.
            if (e.Cancel)
            {
                return;
            }
            var oldValue = e.OldValue;
            var newValue = e.NewValue;

            var eventArgs = new NotifyEventArgs<ValueChangedEventArgs<string>>(
                new ValueChangedEventArgs<string>(oldValue, newValue));

            InputRenamedCommand?.Execute(eventArgs);
        }

        #endregion ToolBlock Input CollectionEvents

        #region ToolBlock Output CollectionEvents

        /// <summary>
        /// Same mapping as Inputs_InsertedItem, but it executes OutputAddedCommand.
        /// </summary>
        private void Outputs_InsertedItem(object sender, CogCollectionInsertEventArgs e)
        {
            var inputTerminal = e.Value as CogToolBlockTerminal;
            var index = e.Index;

            var eventArgs = new NotifyEventArgs<ValueChangedEventArgs<CogToolBlockTerminal>>(
                new ValueChangedEventArgs<CogToolBlockTerminal>(null, inputTerminal));

            OutputAddedCommand?.Execute(eventArgs);
        }

        /// <summary>
        /// Same from/to index mapping as Inputs_MovedItem, but it executes OutputMovedCommand.
        /// </summary>
        private void Outputs_MovedItem(object sender, CogCollectionMoveEventArgs e)
        {
            var oldIndex = e.FromIndex;
            var newIndex = e.ToIndex;

            var eventArgs = new NotifyEventArgs<ValueChangedEventArgs<int>>(
                new ValueChangedEventArgs<int>(oldIndex, newIndex));
            OutputMovedCommand?.Execute(eventArgs);
        }

        /// <summary>
        /// Same terminal-to-null mapping as Inputs_RemovedItem, but it executes
        /// OutputRemovedCommand.
        /// </summary>
        private void Outputs_RemovedItem(object sender, CogCollectionRemoveEventArgs e)
        {
            var inputTerminal = e.Value as CogToolBlockTerminal;
            var index = e.Index;

            var eventArgs = new NotifyEventArgs<ValueChangedEventArgs<CogToolBlockTerminal>>(
                new ValueChangedEventArgs<CogToolBlockTerminal>(inputTerminal, null));

            OutputRemovedCommand?.Execute(eventArgs);
        }

        /// <summary>
        /// Same as Inputs_TrackedItemNameChanging, including skipping renames that are already
        /// cancelled, but it executes OutputRenamedCommand.
        /// </summary>
        private void Outputs_TrackedItemNameChanging(object sender, CogCancelChangingEventArgs<string> e)
        {
            if (e.Cancel)
            {
                return;
            }
            var oldValue = e.OldValue;
            var newValue = e.NewValue;

            var eventArgs = new NotifyEventArgs<ValueChangedEventArgs<string>>(
                new ValueChangedEventArgs<string>(oldValue, newValue));

            OutputRenamedCommand?.Execute(eventArgs);
        }

        #endregion ToolBlock Output CollectionEvents
    }
}
