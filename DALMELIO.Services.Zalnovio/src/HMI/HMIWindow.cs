/*
 * Holds one HMI window's settings and its list of tools. It builds tools through the factory
 * service and records adds and removals with the shared undo/redo manager. Each public add, paste
 * and remove path changes _hmiTools first. It then records one action holding delegates to
 * InnerAddHMITool and InnerRemoveHMITool, but only when CanRecordUndoRedoAction allows it; those
 * inner methods never record, so replaying an action adds nothing new to the history. Serialize
 * writes the settings as attributes, plus a runtime element and a Tools element. Deserialize reads
 * them back and rebuilds each tool by its key through the toolbox service, while ImportWindow
 * reuses Deserialize but keeps the window's identity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.UndoMananger;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;
using DALMELIO.Services.Zalnovio.HMI.UndoManager;

namespace DALMELIO.Services.Zalnovio.HMI
{
    public class HMIWindow : IHMIWindow, ISerialize
    {
        /// <summary>
        /// Attribute and element names shared by Serialize and Deserialize. The size limits, valid
        /// flags and background use inline literals instead. SegKey is only used when reading each
        /// tool element in Deserialize.
        /// </summary>
        private const string SegId = "ID";
        private const string SegKey = "Key";
        private const string SegWidth = "Width";
        private const string SegHeight = "Height";
        private const string SegTitle = "Title";
        private const string SegIcon = "Icon";
        private const string SegAutoStart = "AutoStart";
        private const string SegIsModal = "IsModal";
        private const string SegIsMainWindow = "IsMainWindow";
        private const string SegRuntime = "HMIRuntime";
        private const string SegTools = "Tools";
        private const string SegHMIWindow = "HMIWindow";

        /// <summary>
        /// Turns a ToolInfo into a tool. It is fetched as IHMIFactoryManager in the constructor and
        /// set to null by Dispose, so every Create call here depends on running between those two
        /// points.
        /// </summary>
        private IHMIFactory _HMIFactory;

        //General
        private IHMIRuntime _hMIRuntime = new HMIRuntime();
        /// <summary>
        /// Neither Serialize nor Deserialize touches the scale, so it keeps its default or last set
        /// value across a save and load.
        /// </summary>
        private double _scale = 1.0;
        private string _title = "HMIWindow";
        /// <summary>
        /// Default size is 1920 x 1080, but Deserialize sets 0.0 when the Width or Height attribute
        /// is missing.
        /// </summary>
        private double _width = 1920;
        private double _height = 1080;
        private string _iconPath = string.Empty;
        private bool _isMainWindow;
        private bool _autoStart;
        private bool _isModal;
        /// <summary>
        /// Filled lazily by the UndoRedoManager property.
        /// </summary>
        private IHMIUndoRedoManager _undoRedoManager;

        #region Valid

        /// <summary>
        /// The limits are stored and round-tripped through XML. No code here compares Width or
        /// Height against them.
        /// </summary>
        private double _minWidth = 10.0;
        private double _maxWidth = 9999.0;
        private double _minHeight = 10.0;
        private double _maxHeight = 9999.0;
        /// <summary>
        /// The four flags read with a default in Deserialize become true when their attribute is
        /// missing. UserValid instead keeps its current value.
        /// </summary>
        private bool _adjustSizeValid = true;
        private bool _userValid = true;
        private bool _fullScreenValid = true;
        private bool _licenseValid = true;
        private bool _zalnovioValid = true;
        /// <summary>
        /// Hex colour string. Deserialize replaces it only when the attribute is present and
        /// non-empty.
        /// </summary>
        private string _background = "#272727";

        #endregion Valid

        /// <summary>
        /// The tool list is created with OnHMIToolsChanged as its change callback, so list changes
        /// reach IHMIToolsChanged. Each new instance draws a fresh HMI id, which Deserialize may
        /// later replace.
        /// </summary>
        public HMIWindow()
        {
            _HMIFactory = ServiceManager.Instance.GetService<IHMIFactoryManager>();
            _hmiTools = new NotificationList<IHMITool>(OnHMIToolsChanged, 4);
            Id = IDGenerator.Instance.Generator(IdType.HMI);
        }

        public string Id
        {
            get;
            private set;
        }

        /// <summary>
        /// The setter raises HMIWindowRenamedEvent on every assignment, even with an unchanged
        /// value, and also during Deserialize and ImportWindow.
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                HMIWindowRenamedEvent?.Invoke(this, value);
            }
        }

        public double MinWidth
        {
            get => _minWidth;
            set => _minWidth = value;
        }

        public double MaxWidth
        {
            get => _maxWidth;
            set => _maxWidth = value;
        }

        public double MinHeight
        {
            get => _minHeight;
            set => _minHeight = value;
        }

        public double MaxHeight
        {
            get => _maxHeight;
            set => _maxHeight = value;
        }

        public double Width
        {
            get => _width;
            set => _width = value;
        }

        public double Height
        {
            get => _height;
            set => _height = value;
        }

        public bool AdjustSizeValid
        {
            get => _adjustSizeValid;
            set => _adjustSizeValid = value;
        }

        public bool UserValid
        {
            get => _userValid;
            set => _userValid = value;
        }

        public bool FullScreenValid
        {
            get => _fullScreenValid;
            set => _fullScreenValid = value;
        }

        public bool LicenseValid
        {
            get => _licenseValid;
            set => _licenseValid = value;
        }

        public bool ZalnovioValid
        {
            get => _zalnovioValid;
            set => _zalnovioValid = value;
        }

        public string Background
        {
            get => _background;
            set => _background = value;
        }

        public string IconPath
        {
            get => _iconPath;
            set => _iconPath = value;
        }

        public double Scale
        {
            get => _scale;
            set => _scale = value;
        }

        public bool IsMainWindow
        {
            get => _isMainWindow;
            set => _isMainWindow = value;
        }

        public bool AutoStart
        {
            get => _autoStart;
            set => _autoStart = value;
        }

        public bool IsModal
        {
            get => _isModal;
            set => _isModal = value;
        }

        public IHMIRuntime HMIRuntime
        {
            get => _hMIRuntime;
            set => _hMIRuntime = value;
        }

        /// <summary>
        /// Fetches the manager from the HMI service's window set on first use and caches it. If
        /// that lookup yields null, the lookup runs again on the next access.
        /// </summary>
        protected IHMIUndoRedoManager UndoRedoManager
        {
            get
            {
                if (_undoRedoManager == null)
                {
                    _undoRedoManager = ServiceManager.Instance.GetService<IHMIService>().HMIWindowSet.UndoRedoManager;
                }
                return _undoRedoManager;
            }
        }

        /// <summary>
        /// Live tools in display order. Serialize saves them in this order.
        /// </summary>
        private NotificationList<IHMITool> _hmiTools;

        // Tools taken out of the list are kept alive for undo and redo, and disposed with the window.
        private readonly HashSet<IHMITool> _removedTools = new HashSet<IHMITool>();

        public IReadableList<IHMITool> HMIToolList => _hmiTools;

        /// <summary>
        /// Neither read nor written by this class.
        /// </summary>
        public bool Importing { get; set; }

        public event CollectionChangedEventHandler<IHMITool> IHMIToolsChanged;

        public event HMIWindowRenamedEventHandler HMIWindowRenamedEvent;

        /// <summary>
        /// Creates one tool, adds it and records a single-tool undo step. A null result from the
        /// factory is skipped, but the debug line is still written.
        /// </summary>
        public void AddTool(ToolInfo info)
        {
            IHMITool hMITool = _HMIFactory.Create(info);
            if (hMITool != null)
            {
                AddHMITool(hMITool);
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.HMI, info.Key, LogKeyWords.Create);
            }
        }

        /// <summary>
        /// Same as the other overload, except the factory places the new tool at the given top and
        /// left.
        /// </summary>
        public void AddTool(ToolInfo info, double top, double left)
        {
            IHMITool hMITool = _HMIFactory.Create(info, top, left);
            if (hMITool != null)
            {
                AddHMITool(hMITool);
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.HMI, info.Key, LogKeyWords.Create);
            }
        }

        /// <summary>
        /// Tools the factory returns null for are skipped. The rest go into the list in one
        /// AddRange and one HMIsAddRemoveAction, so a single undo removes the whole batch. Nothing
        /// is recorded when no tool was created.
        /// </summary>
        public void AddTools(IList<ToolInfo> tools)
        {
            List<IHMITool> list = new List<IHMITool>();
            foreach (ToolInfo info in tools)
            {
                IHMITool hMITool = _HMIFactory.Create(info);
                if (hMITool != null)
                {
                    list.Add(hMITool);
                }
            }
            _hmiTools.AddRange(list);
            if (list.Count > 0 && CanRecordUndoRedoAction())
            {
                RecordUndoRedoAction(new HMIsAddRemoveAction(list, InnerRemoveHMITool, InnerAddHMITool));
            }
        }

        /// <summary>
        /// Does nothing when the "Basic" group or its "Button" tool is not found. Otherwise it adds
        /// a 120 x 60 button flush with the window's top-right corner. For example, Width 1920
        /// gives Left 1800, while a window narrower than 120 clamps Left to 0.
        /// </summary>
        public void AddDesignerButton()
        {
            GroupToolInfo groupToolInfo = ServiceManager.Instance.GetService<IToolBoxService>().HMITools.FirstOrDefault((GroupToolInfo p) => p.Name == "Basic");
            if (groupToolInfo != null)
            {
                ToolInfo info = groupToolInfo.Items.FirstOrDefault((ToolInfo p) => p.Name == "Button");
                if (info != null)
                {
                    IHMITool hMITool = _HMIFactory.Create(info);
                    if (hMITool != null)
                    {
                        HMIDisplayCell hMIDisplayCell = hMITool.DisplayCell as HMIDisplayCell;
                        hMIDisplayCell.Width.Value = 120.0;
                        hMIDisplayCell.Height.Value = 60.0;
                        hMIDisplayCell.Background.Value = "#54baf9";
                        hMIDisplayCell.Foreground.Value = "#000000";
                        hMIDisplayCell.FontSize.Value = 16;
                        double left = Width - hMIDisplayCell.Width.Value;
                        hMIDisplayCell.Left.Value = ((left < 0.0) ? 0.0 : left);
                        hMIDisplayCell.Top.Value = 0.0;
                        HMIButtonInputSetting hMIButtonInputSetting = hMITool.InputSetting as HMIButtonInputSetting;
                        // The button's text is the translated word "Designer", and
                        // Handler.Designer is set as its action.
                        hMIButtonInputSetting.Content = TranslateHelper.Translate("Designer", true, false);
                        hMIButtonInputSetting.Hander = Handler.Designer;
                        AddHMITool(hMITool);
                    }
                }
            }
        }

        /// <summary>
        /// Each key pairs the source display cell with that tool's saved XML. All pasted tools form
        /// one undo step.
        /// </summary>
        public void PasteHMITools(IDictionary<KeyValuePair<IDisplayCell, XElement>, ToolInfo> infos, DPoint point)
        {
            List<IHMITool> list = CreatePasteTools(infos, point);
            _hmiTools.AddRange(list);
            if (list.Count > 0 && CanRecordUndoRedoAction())
            {
                RecordUndoRedoAction(new HMIsAddRemoveAction(list, InnerRemoveHMITool, InnerAddHMITool));
            }
        }

        /// <summary>
        /// Builds tools without adding or recording them. The saved Display element is applied
        /// first, then Left and Top are overwritten with the source cell's position plus the
        /// offset. For example, a source Left of 50 with point.X 20 gives 70. The Setting element
        /// is optional.
        /// </summary>
        private List<IHMITool> CreatePasteTools(IDictionary<KeyValuePair<IDisplayCell, XElement>, ToolInfo> infos, DPoint point)
        {
            List<IHMITool> list = new List<IHMITool>();
            foreach (KeyValuePair<KeyValuePair<IDisplayCell, XElement>, ToolInfo> info in infos)
            {
                IDisplayCell key = info.Key.Key;
                IHMITool hMITool = _HMIFactory.Create(info.Value);
                if (hMITool != null)
                {
                    XElement ele = info.Key.Value.Element("Display");
                    hMITool.DisplayCell.Deserialize(ele);
                    hMITool.DisplayCell.Left.Value = key.Left.Value + point.X;
                    hMITool.DisplayCell.Top.Value = key.Top.Value + point.Y;
                    XElement ele2 = info.Key.Value.Element("Setting");
                    if (ele2 != null)
                    {
                        hMITool.InputSetting.Deserialize(ele2);
                    }
                    list.Add(hMITool);
                }
            }
            return list;
        }

        /// <summary>
        /// Does nothing for null or empty input. The group box spans all source cells: cells at
        /// Left 10 width 50 and Left 100 width 40 give groupLeft 10 and groupWidth 130. With zero
        /// rows or columns no tools are made and nothing is recorded.
        /// </summary>
        public void PasteMatrixHMITools(IDictionary<KeyValuePair<IDisplayCell, XElement>, ToolInfo> infos, DPoint startPoint, int rows, int columns, int horizontalGap, int verticalGap)
        {
            if (infos != null && infos.Any())
            {
                List<IHMITool> tools = new List<IHMITool>();
                IEnumerable<IDisplayCell> source = infos.Keys.Select((KeyValuePair<IDisplayCell, XElement> p) => p.Key);
                double groupLeft = source.Min((IDisplayCell a) => a.Left.Value);
                double groupTop = source.Min((IDisplayCell a) => a.Top.Value);
                double groupWidth = source.Max((IDisplayCell a) => a.Left.Value + a.Width.Value) - groupLeft;
                double groupHeight = source.Max((IDisplayCell a) => a.Top.Value + a.Height.Value) - groupTop;
                // Tiles the copied group rows x columns times. Each tile is the group's bounding
                // box (groupWidth wide, groupHeight high) plus the gap. For example, a 100-wide group with
                // horizontalGap 10 puts column 2 at startPoint.X + 220.
                for (int i = 0; i < rows; i++)
                {
                    for (int j = 0; j < columns; j++)
                    {
                        double tileX = startPoint.X + (groupWidth + (double)horizontalGap) * j;
                        double tileY = startPoint.Y + (groupHeight + (double)verticalGap) * i;
                        // overflowX and overflowY are how far the tile would stick out past the window's
                        // right or bottom edge. A tile that would overflow is shifted back to sit
                        // flush with that edge, so later tiles may overlap earlier ones. Tiles are
                        // never shifted left or up past zero.
                        double overflowX = tileX + groupWidth - Width;
                        double overflowY = tileY + groupHeight - Height;
                        if (overflowX > 0.0)
                        {
                            tileX -= overflowX;
                        }
                        if (overflowY > 0.0)
                        {
                            tileY -= overflowY;
                        }
                        // The offset subtracts the group's top-left (groupLeft, groupTop), because
                        // CreatePasteTools adds each cell's own Left and Top back. That places the
                        // group's top-left corner at (tileX, tileY).
                        tools.AddRange(CreatePasteTools(infos, new DPoint(tileX - groupLeft, tileY - groupTop)));
                    }
                }
                // Unlike the other add paths, this batch is added to the list inside
                // ServiceManager.MainDispatcher.Invoke. The undo step is recorded afterwards,
                // outside the delegate.
                ServiceManager.MainDispatcher.Invoke(delegate
                {
                    _hmiTools.AddRange(tools);
                });
                if (tools.Count > 0 && CanRecordUndoRedoAction())
                {
                    RecordUndoRedoAction(new HMIsAddRemoveAction(tools, InnerRemoveHMITool, InnerAddHMITool));
                }
            }
        }

        /// <summary>
        /// Works like a paste with no offset: each tool keeps the position stored in its Display
        /// element, and the whole batch is one undo step.
        /// </summary>
        public void AddTools(IList<KeyValuePair<ToolInfo, XElement>> toolInfos)
        {
            List<IHMITool> list = new List<IHMITool>();
            foreach (KeyValuePair<ToolInfo, XElement> toolInfo in toolInfos)
            {
                IHMITool hMITool = _HMIFactory.Create(toolInfo.Key);
                if (hMITool != null)
                {
                    XElement ele = toolInfo.Value.Element("Display");
                    hMITool.DisplayCell.Deserialize(ele);
                    XElement ele2 = toolInfo.Value.Element("Setting");
                    if (ele2 != null)
                    {
                        hMITool.InputSetting.Deserialize(ele2);
                    }
                    list.Add(hMITool);
                }
            }
            _hmiTools.AddRange(list);
            if (list.Count > 0 && CanRecordUndoRedoAction())
            {
                RecordUndoRedoAction(new HMIsAddRemoveAction(list, InnerRemoveHMITool, InnerAddHMITool));
            }
        }

        /// <summary>
        /// Deserialize overwrites the Id, the title and the main-window flag, and it registers the
        /// imported Id with the generator. They are then restored, so the current tools and
        /// settings are replaced while the window keeps its identity. Setting Title again raises
        /// the rename event with the old title.
        /// </summary>
        public void ImportWindow(XElement ele)
        {
            string id = Id;
            bool isMainWindow = _isMainWindow;
            string title = _title;
            Deserialize(ele);
            Id = id;
            Title = title;
            IsMainWindow = isMainWindow;
        }

        /// <summary>
        /// Adds the tool and records it as its own undo step, with remove as undo and add as redo.
        /// </summary>
        private void AddHMITool(IHMITool hmiTool)
        {
            InnerAddHMITool(hmiTool);
            if (CanRecordUndoRedoAction())
            {
                RecordUndoRedoAction(new HMIAddRemoveAction(hmiTool, InnerRemoveHMITool, InnerAddHMITool));
            }
        }

        /// <summary>
        /// The tool is taken out of _removedTools first, so a tool re-added by undo or redo sits in
        /// only one of the two collections and Dispose disposes it once.
        /// </summary>
        private void InnerAddHMITool(IHMITool hmiTool)
        {
            _removedTools.Remove(hmiTool);
            _hmiTools.Add(hmiTool);
        }

        /// <summary>
        /// Removes the tool and keeps it for later disposal with the window. It is also the undo
        /// path for adds, so an undone add can be redone with the same instance.
        /// </summary>
        private void InnerRemoveHMITool(IHMITool hmiTool)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.HMI, hmiTool.ToolInfo.Key, LogKeyWords.Delete);
            }
            _hmiTools.Remove(hmiTool);
            _removedTools.Add(hmiTool);
        }

        /// <summary>
        /// Every tool goes through InnerRemoveHMITool, so each is logged and kept in _removedTools.
        /// The removals run inside the using block from LockOnCollectionChanged, and the whole list
        /// becomes one undo step.
        /// </summary>
        public void RemoveTools(IList<IHMITool> tools)
        {
            using (_hmiTools.LockOnCollectionChanged())
            {
                foreach (IHMITool tool in tools)
                {
                    InnerRemoveHMITool(tool);
                }
            }
            if (tools.Count > 0 && CanRecordUndoRedoAction())
            {
                // For removals, the undo and redo delegates are swapped compared with adds: undo
                // re-adds and redo removes again. InnerRemoveHMITool keeps each tool undisposed, so
                // undo re-adds those same instances.
                RecordUndoRedoAction(new HMIsAddRemoveAction(tools, InnerAddHMITool, InnerRemoveHMITool));
            }
        }

        /// <summary>
        /// Single-tool removal, recorded with add as undo and remove as redo.
        /// </summary>
        public void RemovTool(IHMITool tool)
        {
            InnerRemoveHMITool(tool);
            if (CanRecordUndoRedoAction())
            {
                RecordUndoRedoAction(new HMIAddRemoveAction(tool, InnerAddHMITool, InnerRemoveHMITool));
            }
        }

        /// <summary>
        /// Writes the window attributes, then the runtime element, then a Tools element holding
        /// each live tool's Save output in list order. Tools kept in _removedTools are not saved.
        /// Booleans are written as "true" or "false", which bool.Parse in Deserialize accepts.
        /// </summary>
        public XElement Serialize()
        {
            XElement xElement = new XElement(SegHMIWindow);
            xElement.SetAttributeValue(SegId, Id);
            xElement.SetAttributeValue(SegWidth, Width);
            xElement.SetAttributeValue(SegHeight, Height);
            xElement.SetAttributeValue(SegTitle, Title);
            xElement.SetAttributeValue(SegIcon, IconPath);
            xElement.SetAttributeValue(SegAutoStart, AutoStart);
            xElement.SetAttributeValue(SegIsModal, IsModal);
            xElement.SetAttributeValue(SegIsMainWindow, IsMainWindow);
            xElement.SetAttributeValue("MinWidth", MinWidth);
            xElement.SetAttributeValue("MaxWidth", MaxWidth);
            xElement.SetAttributeValue("MinHeight", MinHeight);
            xElement.SetAttributeValue("MaxHeight", MaxHeight);
            xElement.SetAttributeValue("UserValid", UserValid);
            xElement.SetAttributeValue("FullScreenValid", FullScreenValid);
            xElement.SetAttributeValue("LicenseValid", LicenseValid);
            xElement.SetAttributeValue("ZalnovioValid", ZalnovioValid);
            xElement.SetAttributeValue("AdjustSizeValid", AdjustSizeValid);
            xElement.SetAttributeValue("Background", Background);
            xElement.Add(((ISerialize)HMIRuntime).Serialize());
            XElement xElement2 = new XElement(SegTools);
            xElement.Add(xElement2);
            foreach (IHMITool hMITool in HMIToolList)
            {
                xElement2.Add(hMITool.Save());
            }
            return xElement;
        }

        /// <summary>
        /// The tool list is cleared first; those cleared tools are not added to _removedTools. A
        /// missing Title or Icon becomes null, and the optional attributes keep their current
        /// values when absent or empty. Tools are added one by one with Add and are never recorded
        /// for undo.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            _hmiTools.Clear();
            Id = XmlHelper.GetAttributeValue<string>(ele, SegId, null);
            Width = XmlHelper.GetAttributeValue(ele, SegWidth, 0.0);
            Height = XmlHelper.GetAttributeValue(ele, SegHeight, 0.0);
            Title = XmlHelper.GetAttributeValue<string>(ele, SegTitle, null);
            IconPath = XmlHelper.GetAttributeValue<string>(ele, SegIcon, null);
            string autoStart = XmlHelper.GetAttributeValue<string>(ele, SegAutoStart, null);
            if (!string.IsNullOrEmpty(autoStart))
            {
                AutoStart = bool.Parse(autoStart);
            }
            string isModal = XmlHelper.GetAttributeValue<string>(ele, SegIsModal, null);
            if (!string.IsNullOrEmpty(isModal))
            {
                IsModal = bool.Parse(isModal);
            }
            string isMainWindow = XmlHelper.GetAttributeValue<string>(ele, SegIsMainWindow, null);
            if (!string.IsNullOrEmpty(isMainWindow))
            {
                IsMainWindow = bool.Parse(isMainWindow);
            }
            string minWidth = XmlHelper.GetAttributeValue<string>(ele, "MinWidth", null);
            if (!string.IsNullOrEmpty(minWidth))
            {
                _minWidth = double.Parse(minWidth);
            }
            string minHeight = XmlHelper.GetAttributeValue<string>(ele, "MinHeight", null);
            if (!string.IsNullOrEmpty(minHeight))
            {
                _minHeight = double.Parse(minHeight);
            }
            string maxWidth = XmlHelper.GetAttributeValue<string>(ele, "MaxWidth", null);
            if (!string.IsNullOrEmpty(maxWidth))
            {
                _maxWidth = double.Parse(maxWidth);
            }
            string maxHeight = XmlHelper.GetAttributeValue<string>(ele, "MaxHeight", null);
            if (!string.IsNullOrEmpty(maxHeight))
            {
                _maxHeight = double.Parse(maxHeight);
            }
            string userValid = XmlHelper.GetAttributeValue<string>(ele, "UserValid", null);
            if (!string.IsNullOrEmpty(userValid))
            {
                _userValid = bool.Parse(userValid);
            }
            string background = XmlHelper.GetAttributeValue<string>(ele, "Background", null);
            if (!string.IsNullOrEmpty(background))
            {
                _background = background;
            }
            _fullScreenValid = XmlHelper.GetAttributeValue(ele, "FullScreenValid", defaultValue: true);
            _licenseValid = XmlHelper.GetAttributeValue(ele, "LicenseValid", defaultValue: true);
            _zalnovioValid = XmlHelper.GetAttributeValue(ele, "ZalnovioValid", defaultValue: true);
            _adjustSizeValid = XmlHelper.GetAttributeValue(ele, "AdjustSizeValid", defaultValue: true);
            // A missing Id gets a fresh one. A stored Id is passed to the generator through SetId.
            if (Id == null)
            {
                Id = IDGenerator.Instance.Generator(IdType.HMI);
            }
            else
            {
                IDGenerator.Instance.SetId(IdType.HMI, Id);
            }
            (HMIRuntime as ISerialize).Deserialize(ele.Element(SegRuntime));
            // Each child of Tools is matched to a ToolInfo by its Key attribute, and the factory
            // builds the tool from it. The Setting element is applied before Display.
            XElement xe = ele.Element(SegTools);
            IToolBoxService service = ServiceManager.Instance.GetService<IToolBoxService>();
            foreach (XElement item in xe.Elements())
            {
                string attributeValue10 = XmlHelper.GetAttributeValue<string>(item, SegKey, null);
                ToolInfo toolInfo = service.GetToolInfo(attributeValue10);
                WriteDebugLog(toolInfo?.Name, "Create Start");
                IHMITool hMITool = _HMIFactory.Create(toolInfo);
                if (hMITool != null)
                {
                    if (item.Element("Setting") != null)
                    {
                        try
                        {
                            (hMITool.InputSetting as ISerialize)?.Deserialize(item.Element("Setting"));
                        }
                        catch (Exception innerException)
                        {
                            // The failure is logged with the tool name and a code, then rethrown.
                            // This stops loading the remaining tool elements, and tools added so
                            // far stay in the list.
                            RunningLog.WriteError(VPModule.HMI, toolInfo.Name, "0x00800016", innerException.ToString());
                            throw innerException;
                        }
                    }
                    try
                    {
                        hMITool.DisplayCell.Deserialize(item.Element("Display"));
                    }
                    catch (Exception innerException2)
                    {
                        RunningLog.WriteError(VPModule.HMI, toolInfo.Name, "0x00800017", innerException2.ToString());
                        throw innerException2;
                    }
                    _hmiTools.Add(hMITool);
                }
                else
                {
                    // When the factory returns no tool, the element is logged as an error and
                    // skipped, and loading continues with the next one.
                    RunningLog.WriteError(VPModule.HMI, toolInfo?.Name, "0x00800015", null);
                }
                WriteDebugLog(toolInfo?.Name, "Create End");
            }
        }

        /// <summary>
        /// Disposes both the live tools and the ones kept for undo, then empties both collections
        /// and drops the factory.
        /// </summary>
        public void Dispose()
        {
            foreach (IHMITool hmiTool in _hmiTools)
            {
                hmiTool.Dispose();
            }
            foreach (IHMITool removedTool in _removedTools)
            {
                removedTool.Dispose();
            }
            _removedTools.Clear();
            _hmiTools.Clear();
            _HMIFactory = null;
        }

        /// <summary>
        /// Re-raises each list change with this window as the sender.
        /// </summary>
        private void OnHMIToolsChanged(object sender, CollectionChangedArgs<IHMITool> e)
        {
            IHMIToolsChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Does nothing while no undo manager is available.
        /// </summary>
        public void RecordUndoRedoAction(IUndoRedoAction action)
        {
            UndoRedoManager?.Record(action);
        }

        /// <summary>
        /// True only when a manager exists and IsInTransation is false. A null manager makes the
        /// lifted comparison false.
        /// </summary>
        public bool CanRecordUndoRedoAction()
        {
            return UndoRedoManager?.IsInTransation == false;
        }

        /// <summary>
        /// Empties the list without recording undo and without moving the tools to _removedTools.
        /// </summary>
        public void Reset()
        {
            _hmiTools.Clear();
        }

        /// <summary>
        /// Writes only when debug logging is enabled. Deserialize uses it to mark the start and end
        /// of each tool's creation.
        /// </summary>
        private void WriteDebugLog(string name, string message)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.HMI, name, message);
            }
        }
    }
}
