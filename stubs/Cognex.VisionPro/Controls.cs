// Stand-in for the outside vision library (Cognex.VisionPro and Cognex.VisionPro.Display): the
// Windows Forms edit-control bases that host a tool as their subject, the record and image
// displays and the bound check box and radio button, written from their callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Cognex.VisionPro.Display;
using Cognex.VisionPro.Implementation;

namespace Cognex.VisionPro
{
    /// <summary>
    /// Base of the tool edit controls: a tool bar (electric, open, save, save as), a settings tab
    /// beside a record display, and a status bar. It hosts one tool as its subject and passes the
    /// subject's Changed events to SubjectValuesChanged on the control's thread.
    /// </summary>
    /// <summary>Base of the library's edit controls.</summary>
    [ToolboxItem(false)]
    public class CogEditControlBaseV2 : UserControl
    {
    }

    [ToolboxItem(false)]
    public class CogToolEditControlBaseV2 : CogEditControlBaseV2, ISupportInitialize
    {
        protected StatusBar sbrStatus;
        protected StatusBarPanel sbpIcon;
        protected StatusBarPanel sbpStatusCode;
        protected StatusBarPanel sbpStatusMessage;
        protected StatusBarPanel sbpProcessingTime;
        protected StatusBarPanel sbpTotalTime;
        protected ToolBar tbrButtons;
        protected ToolBarButton tbbRun;
        protected ToolBarButton tbbLoop;
        protected ToolBarButton tbbElectric;
        protected ToolBarButton tbbOpen;
        protected ToolBarButton tbbSave;
        protected ToolBarButton tbbSaveAs;
        protected ToolBarButton tbbReset;
        protected ImageList imlButtons;
        protected SplitContainer mainSplitContainer;
        protected TabControl tabControl;
        protected TabPage tpgSettings;
        protected CogRecordsDisplay mCogRecordsDisplay;
        protected Label lblControlState;

        private readonly bool _subjectIsUnique;
        private ICogTool _subject;
        private bool _subjectInUse;
        private string _fileName;

        public CogToolEditControlBaseV2() : this(true)
        {
        }

        /// <summary>subjectIsUnique: the subject is edited by this control only.</summary>
        public CogToolEditControlBaseV2(bool subjectIsUnique)
        {
            _subjectIsUnique = subjectIsUnique;
            imlButtons = new ImageList();
            tbbRun = new ToolBarButton { Name = "tbbRun", Text = "Run" };
            tbbLoop = new ToolBarButton { Name = "tbbLoop", Text = "Loop", Style = ToolBarButtonStyle.ToggleButton };
            tbbElectric = new ToolBarButton { Name = "tbbElectric", Text = "Electric", Style = ToolBarButtonStyle.ToggleButton };
            tbbOpen = new ToolBarButton { Name = "tbbOpen", Text = "Open" };
            tbbSave = new ToolBarButton { Name = "tbbSave", Text = "Save" };
            tbbSaveAs = new ToolBarButton { Name = "tbbSaveAs", Text = "Save As" };
            tbbReset = new ToolBarButton { Name = "tbbReset", Text = "Reset" };
            tbrButtons = new ToolBar { Dock = DockStyle.Top, ImageList = imlButtons, Appearance = ToolBarAppearance.Flat };
            tbrButtons.Buttons.AddRange(new[] { tbbRun, tbbLoop, tbbElectric, tbbOpen, tbbSave, tbbSaveAs, tbbReset });
            tbrButtons.ButtonClick += tbrButtons_ButtonClick;

            sbpIcon = new StatusBarPanel { AutoSize = StatusBarPanelAutoSize.Contents };
            sbpStatusCode = new StatusBarPanel { AutoSize = StatusBarPanelAutoSize.Contents };
            sbpStatusMessage = new StatusBarPanel { AutoSize = StatusBarPanelAutoSize.Spring };
            sbpProcessingTime = new StatusBarPanel { AutoSize = StatusBarPanelAutoSize.Contents };
            sbpTotalTime = new StatusBarPanel { AutoSize = StatusBarPanelAutoSize.Contents };
            sbrStatus = new StatusBar { Dock = DockStyle.Bottom, ShowPanels = true };
            sbrStatus.Panels.AddRange(new[] { sbpIcon, sbpStatusCode, sbpStatusMessage, sbpProcessingTime, sbpTotalTime });

            tpgSettings = new TabPage("Settings") { Name = "tpgSettings" };
            tabControl = new TabControl { Dock = DockStyle.Fill, Name = "tabControl" };
            tabControl.Controls.Add(tpgSettings);
            mCogRecordsDisplay = new CogRecordsDisplay { Dock = DockStyle.Fill, Name = "mCogRecordsDisplay" };
            mainSplitContainer = new SplitContainer { Dock = DockStyle.Fill, Name = "mainSplitContainer" };
            mainSplitContainer.Panel1.Controls.Add(tabControl);
            mainSplitContainer.Panel2.Controls.Add(mCogRecordsDisplay);
            lblControlState = new Label { AutoSize = true, Name = "lblControlState" };

            Controls.Add(mainSplitContainer);
            Controls.Add(tbrButtons);
            Controls.Add(sbrStatus);
            Controls.Add(lblControlState);
        }

        /// <summary>True while the subject is busy (running); the settings should not be edited then.</summary>
        [Browsable(false)]
        public bool SubjectInUse
        {
            get { return _subjectInUse; }
            protected set
            {
                if (value != _subjectInUse)
                {
                    _subjectInUse = value;
                    SubjectInUseChanged();
                }
            }
        }

        protected object GetSubject()
        {
            return _subject;
        }

        protected void SetSubject(ICogTool subject)
        {
            if (_subject is CogSerializableChangedEventBase oldSubject) oldSubject.Changed -= Subject_Changed;
            _subject = subject;
            if (_subject is CogSerializableChangedEventBase newSubject) newSubject.Changed += Subject_Changed;
            _fileName = null;
            if (_subject != null) InitializeFromSubject();
            SubjectInUseChanged();
        }

        /// <summary>Called when the control is given a new subject.</summary>
        protected virtual void InitializeFromSubject()
        {
            ShowRunStatus();
        }

        /// <summary>Called on the control's thread when the subject raised Changed.</summary>
        protected virtual void SubjectValuesChanged(object sender, CogChangedEventArgs e)
        {
            ShowRunStatus();
        }

        protected virtual void SubjectInUseChanged()
        {
            tbrButtons.Enabled = !_subjectInUse;
        }

        /// <summary>Throws unless called on the control's own thread.</summary>
        protected void AssertSafe()
        {
            if (InvokeRequired) throw new InvalidOperationException("The edit control was used from another thread.");
        }

        protected virtual void tbrButtons_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button == tbbRun)
            {
                _subject?.Run();
            }
            else if (e.Button == tbbOpen)
            {
                using (var dialog = new OpenFileDialog())
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    using (var stream = File.OpenRead(dialog.FileName))
                        SetSubject(CogSerializer.LoadObjectFromStream(stream, typeof(BinaryFormatter), CogSerializationOptionsConstants.All) as ICogTool);
                    _fileName = dialog.FileName;
                }
            }
            else if (e.Button == tbbSave || e.Button == tbbSaveAs)
            {
                if (_subject == null) return;
                if (e.Button == tbbSaveAs || _fileName == null)
                {
                    using (var dialog = new SaveFileDialog())
                    {
                        if (dialog.ShowDialog(this) != DialogResult.OK) return;
                        _fileName = dialog.FileName;
                    }
                }
                using (var stream = File.Create(_fileName))
                    CogSerializer.SaveObjectToStream(_subject, stream, typeof(BinaryFormatter), CogSerializationOptionsConstants.All);
            }
        }

        private void Subject_Changed(object sender, CogChangedEventArgs e)
        {
            if (IsDisposed) return;
            if (InvokeRequired)
            {
                BeginInvoke(new CogChangedEventHandler(Subject_Changed), sender, e);
                return;
            }
            SubjectValuesChanged(sender, e);
        }

        private void ShowRunStatus()
        {
            var status = _subject?.RunStatus;
            sbpStatusCode.Text = status == null ? "" : status.Result.ToString();
            sbpStatusMessage.Text = status == null ? "" : status.Message;
            sbpProcessingTime.Text = status == null ? "" : status.ProcessingTime.ToString("0.0") + " ms";
            if (_subject is CogToolBase tool) mCogRecordsDisplay.Subject = tool.LastRunRecord;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _subject is CogSerializableChangedEventBase subject) subject.Changed -= Subject_Changed;
            base.Dispose(disposing);
        }
    }

    /// <summary>Older edit-control base: a subject whose changes reach OnSubjectChanged.</summary>
    [ToolboxItem(false)]
    public class CogToolEditControlBase : UserControl
    {
        protected CogRecordDisplay CogRecordDisplay = new CogRecordDisplay { Dock = DockStyle.Fill };
        private ICogTool _subject;

        public CogToolEditControlBase()
        {
            Controls.Add(CogRecordDisplay);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICogTool Subject
        {
            get { return _subject; }
            set
            {
                if (_subject is CogSerializableChangedEventBase oldSubject) oldSubject.Changed -= OnSubjectChanged;
                _subject = value;
                if (_subject is CogSerializableChangedEventBase newSubject) newSubject.Changed += OnSubjectChanged;
                SubjectChanged();
            }
        }

        /// <summary>Called after Subject was set.</summary>
        protected virtual void SubjectChanged()
        {
            UpdateEditControl();
        }

        /// <summary>Called when the subject raised Changed (on the subject's thread).</summary>
        protected virtual void OnSubjectChanged(object sender, CogChangedEventArgs e)
        {
        }

        /// <summary>Shows the subject's current values.</summary>
        protected virtual void UpdateEditControl()
        {
        }
    }

    /// <summary>Shows one record: its image and graphics, as the display it is.</summary>
    public class CogRecordDisplay : CogDisplay
    {
        private ICogRecord _record;

        /// <summary>The object the record belongs to.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Subject { get; set; }

        /// <summary>Key of the sub-record to show.</summary>
        public string SelectedRecordKey { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICogRecord Record
        {
            get { return _record; }
            set
            {
                _record = value;
                StaticGraphics.Clear();
                InteractiveGraphics.Clear();
                ICogRecord shown = value;
                if (value != null && SelectedRecordKey != null)
                    foreach (ICogRecord sub in value.SubRecords)
                        if (SelectedRecordKey.EndsWith(sub.RecordKey)) shown = sub;
                Image = shown?.Content as ICogImage;
                if (shown == null) return;
                foreach (ICogRecord sub in shown.SubRecords)
                {
                    if (sub.Content is ICogGraphicInteractive g) InteractiveGraphics.Add(g, sub.RecordKey, false);
                    else if (sub.Content is ICogGraphic s) StaticGraphics.Add(s, sub.RecordKey);
                }
            }
        }
    }

    /// <summary>Shows one of a record's sub-records (the one SelectedRecordKey names) in its display.</summary>
    public class CogRecordsDisplay : UserControl
    {
        public CogRecordsDisplay()
        {
            Display = new CogRecordDisplay { Dock = DockStyle.Fill };
            Controls.Add(Display);
        }

        [Browsable(false)]
        public CogRecordDisplay Display { get; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICogRecord Subject
        {
            get { return Display.Record; }
            set { Display.Record = value; }
        }

        /// <summary>Key of the sub-record shown; setting it shows that sub-record of the subject.</summary>
        public string SelectedRecordKey
        {
            get { return Display.SelectedRecordKey; }
            set
            {
                Display.SelectedRecordKey = value;
                Display.Record = Display.Record;
            }
        }
    }

    /// <summary>A check box that can be bound to a property of a subject.</summary>
    public class CogCheckBox : CheckBox
    {
        public object Subject { get; set; }
        public string Path { get; set; }
        public object BitFlag { get; set; }
        public object CheckedValue { get; set; }
        public object UnCheckedValue { get; set; }
        public bool Electric { get; set; }
        public bool ShowToolTips { get; set; }
        public string ToolTipText { get; set; }
    }

    /// <summary>A radio button that can be bound to a property of a subject.</summary>
    public class CogRadioButton : RadioButton
    {
        public object Subject { get; set; }
        public string Path { get; set; }
        public object Value { get; set; }
        public bool Electric { get; set; }
        public bool ShowToolTips { get; set; }
        public string ToolTipText { get; set; }
    }

    /// <summary>Edits a line segment's start and end points.</summary>
    public class CogLineSegmentEditV2 : UserControl
    {
        private readonly NumericUpDown[] _boxes = new NumericUpDown[4];
        private CogLineSegment _subject;
        private bool _updating;

        public CogLineSegmentEditV2()
        {
            string[] labels = { "Start X", "Start Y", "End X", "End Y" };
            for (int i = 0; i < 4; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(0, 4 + 26 * i), AutoSize = true });
                _boxes[i] = new NumericUpDown { Location = new Point(60, 26 * i), DecimalPlaces = 3, Minimum = -1000000, Maximum = 1000000 };
                _boxes[i].ValueChanged += Box_ValueChanged;
                Controls.Add(_boxes[i]);
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CogLineSegment Subject
        {
            get { return _subject; }
            set
            {
                _subject = value;
                ShowSubject();
            }
        }

        /// <summary>Image the segment lies on.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICogImage Image { get; set; }

        public bool HideFitInImage { get; set; }
        public bool HideSelectedSpaceName { get; set; }

        public bool ReadOnly
        {
            get { return !_boxes[0].Enabled; }
            set { foreach (var b in _boxes) b.Enabled = !value; }
        }

        private void ShowSubject()
        {
            if (_subject == null) return;
            _updating = true;
            double[] values = { _subject.StartX, _subject.StartY, _subject.EndX, _subject.EndY };
            for (int i = 0; i < 4; i++) _boxes[i].Value = (decimal)Math.Max(-1000000, Math.Min(1000000, values[i]));
            _updating = false;
        }

        private void Box_ValueChanged(object sender, EventArgs e)
        {
            if (_updating || _subject == null) return;
            _subject.SetStartEnd((double)_boxes[0].Value, (double)_boxes[1].Value, (double)_boxes[2].Value, (double)_boxes[3].Value);
        }
    }
}

namespace Cognex.VisionPro.Display
{
    /// <summary>Colour maps a display can show a grey image with.</summary>
    public enum CogDisplayColorMapPredefinedConstants
    {
        None,
        Grayscale,
        Thermal,
        Height,
        LabL,
        LabA,
        LabB
    }

    /// <summary>Graphics shown over an image, each with its group name.</summary>
    public class CogDisplayGraphics
    {
        private readonly System.Collections.Generic.List<ICogGraphic> _items = new System.Collections.Generic.List<ICogGraphic>();
        private readonly System.Collections.Generic.List<string> _groups = new System.Collections.Generic.List<string>();
        private readonly Control _owner;

        internal CogDisplayGraphics(Control owner)
        {
            _owner = owner;
        }

        public int Count => _items.Count;

        public ICogGraphic this[int index] => _items[index];

        public void Add(ICogGraphic graphic, string groupName)
        {
            _items.Add(graphic);
            _groups.Add(groupName);
            _owner.Invalidate();
        }

        /// <summary>The group names in drawing order, each once (a copy, so groups can be removed while it is walked).</summary>
        public string[] ZOrderGroups
        {
            get
            {
                var names = new System.Collections.Generic.List<string>();
                foreach (string g in _groups) if (!names.Contains(g)) names.Add(g);
                return names.ToArray();
            }
        }

        public void AddList(CogGraphicInteractiveCollection graphics, string groupName, bool checkForDuplicates)
        {
            foreach (ICogGraphicInteractive g in graphics) Add(g, groupName, checkForDuplicates);
        }

        /// <summary>Removes the graphics of the group.</summary>
        public void Remove(string groupName)
        {
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                if (_groups[i] != groupName) continue;
                _items.RemoveAt(i);
                _groups.RemoveAt(i);
            }
            _owner.Invalidate();
        }

        public void Add(ICogGraphicInteractive graphic, string groupName, bool checkForDuplicates)
        {
            if (checkForDuplicates && _items.Contains(graphic)) return;
            Add((ICogGraphic)graphic, groupName);
        }

        public void Clear()
        {
            _items.Clear();
            _groups.Clear();
            _owner.Invalidate();
        }
    }

    /// <summary>Shows an image scaled to fit the control.</summary>
    public class CogDisplay : Control, ISupportInitialize
    {
        private ICogImage _image;
        private Bitmap _bitmap;

        public CogDisplay()
        {
            DoubleBuffered = true;
            BackColor = Color.Black;
            StaticGraphics = new CogDisplayGraphics(this);
            InteractiveGraphics = new CogDisplayGraphics(this);
        }

        public CogDisplayGraphics StaticGraphics { get; }
        public CogDisplayGraphics InteractiveGraphics { get; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ICogImage Image
        {
            get { return _image; }
            set
            {
                _image = value;
                _bitmap?.Dispose();
                _bitmap = value != null && value.Width > 0 && value.Height > 0 ? value.ToBitmap() : null;
                Invalidate();
            }
        }

        /// <summary>Whether the image is fitted to the control whenever it changes (it always is here).</summary>
        public bool AutoFit { get; set; }

        /// <summary>Zoom factor asked for (the image is always drawn fitted here).</summary>
        public double Zoom { get; set; } = 1d;

        public bool HorizontalScrollBar { get; set; } = true;
        public bool VerticalScrollBar { get; set; } = true;

        /// <summary>The colour map a grey image is shown with and the part of its range the map spans (0..1).</summary>
        public CogDisplayColorMapPredefinedConstants ColorMapPredefined { get; set; } = CogDisplayColorMapPredefinedConstants.None;
        public double ColorMapLowerRoiLimit { get; set; }
        public double ColorMapUpperRoiLimit { get; set; } = 1;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>Scales the image to fit the control (it always is; this repaints).</summary>
        public void Fit(bool includeGraphics)
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_bitmap == null || Width == 0 || Height == 0) return;
            float scale = Math.Min((float)Width / _bitmap.Width, (float)Height / _bitmap.Height);
            e.Graphics.DrawImage(_bitmap, (Width - _bitmap.Width * scale) / 2, (Height - _bitmap.Height * scale) / 2,
                _bitmap.Width * scale, _bitmap.Height * scale);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _bitmap?.Dispose();
            base.Dispose(disposing);
        }
    }
}
