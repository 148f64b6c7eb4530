/*
 * Holds and saves the editing state of a pin-setting atom: an input image reference, an optional
 * run-mode calibration, a PatMax fixture step, and an ordered list of pin rows with their ROIs and
 * search patterns. Row edit methods (add, remove, copy, move, rename, select) change Rows and the
 * current row or pin, then raise PinRowChanged so listeners can refresh. New rows are laid out in
 * pixel space on the process image and then mapped into the fixture space named by the PMAlign
 * inner atom. PMAlign and SearchMax patterns are read on demand from .evrinex files under the
 * Zalnovio folder and kept in two caches keyed by name. Serialization writes the full state to a
 * side .setpin file and returns only an empty Setting element. Export and import move that file
 * and the referenced pattern files through the real-time interop service's module paths.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.SearchMax;
using Newtonsoft.Json;
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;
using DALMELIO.Models.Base.Specific.DLSetPin;

namespace DALMELIO.CognexExt.Models.Atoms.Connector.SetPin
{
    public class AtomSetPinSetting : AtomInputSettingBase
    {
        /// <summary>
        /// Element and attribute names shared by InnerExport and InnerImport; renaming one stops
        /// .setpin files written with the old name from being read back.
        /// </summary>
        const string SegImage = "Image";
        const string SegRows = "Rows";
        const string SegCalibForRunMode = "CalibForRunMode";
        const string SegUseCurrentCalibration = "UseCurrentCalibration";
        const string SegPMAlign = "PMAlign";
        const string SegNeedCreateROIGraphic = "NeedCreateROIGraphic";
        const string SegLabelGraphicMode = "LabelGraphicMode";

        /// <summary>
        /// Pin count given to each row created by AddRow; CopyRow keeps the source row's count
        /// instead.
        /// </summary>
        const int DefaultPinCount = 4;

        /// <summary>
        /// Pattern folders relative to the Zalnovio folder; DoExport and DoImport reuse the same
        /// relative paths under the module export and import paths, so all three places share one
        /// layout.
        /// </summary>
        const string SegPMAlignPatternFolder = @"Config\FlowAndTool\ModuleTool\ConnectorTool\PMAlign";
        const string SegSearchMaxPatternFolder = @"Config\FlowAndTool\ModuleTool\ConnectorTool\SearchMax";
        const string SegExportFileName = "ExportFileName";

        #region 构造函数

        /// <summary>
        /// Builds the parts in a fixed order: the image reference, the calibration inner atom from
        /// the register, then a step manager holding one step that owns the PMAlign inner atom. The
        /// step is created with its manager before AddStep registers it. PMAlignInnerAtom is null
        /// if the added inner atom is not an InnerAtom_PMAlign.
        /// </summary>
        public AtomSetPinSetting(AtomSetPin atom)
        {
            Atom = atom;

            Image = CreateRefItem<ICogImage>();

            // The direct cast throws InvalidCastException if the register returns another inner
            // atom type for this key.
            CalibForRunModeInnerAtom = (InnerAtom_CalibForRunMode)InnerAtomRegister.CreateInnerAtom(SegCalibForRunMode);

            FixtureStepManager = new InnerAtomStepManager(Atom);

            FixtureStep = new InnerAtomStep(Atom, "定位", FixtureStepManager, SegPMAlign);
            PMAlignInnerAtom = FixtureStep.AddInnerAtom(SegPMAlign) as InnerAtom_PMAlign;

            FixtureStepManager.AddStep(FixtureStep);
        }

        #endregion

        #region Step

        public AtomSetPin Atom { get; }

        public InnerAtomStepManager FixtureStepManager { get; }
        public InnerAtomStep FixtureStep { get; }

        #endregion

        #region Input

        public RefItem<ICogImage> Image { get; set; }

        #endregion

        #region Calibration

        /// <summary>
        /// 运行模式编辑器
        /// </summary>
        public InnerAtom_CalibForRunMode CalibForRunModeInnerAtom { get; set; }

        /// <summary>
        /// 是否使用当前算子的校正结果,还是引用图像的校正算子
        /// </summary>
        public bool UseCurrentCalibration { get; set; }

        #endregion

        #region 定位器

        /// <summary>
        /// PatMax定位器编辑器
        /// </summary>
        public InnerAtom_PMAlign PMAlignInnerAtom { get; set; }

        /// <summary>
        /// 空间名称
        /// </summary>
        public string SpaceName => PMAlignInnerAtom.FixtureNameSpace;

        #endregion

        #region Pin参数

        /// <summary>
        /// 当前编辑的Pin
        /// </summary>
        public PinParameter CurrentPin
        {
            get => _currentPin;
            set
            {
                _currentPin = value;
            }
        }
        private PinParameter _currentPin = null;

        /// <summary>
        /// 当前编辑的行
        /// </summary>
        public PinParameterRow CurrentRow
        {
            get => _currentRow;
            set
            {
                _currentRow = value;
            }
        }
        private PinParameterRow _currentRow = null;

        /// <summary>
        /// 参数行列表
        /// </summary>
        public List<PinParameterRow> Rows { get; set; } = new List<PinParameterRow>();

        /// <summary>
        /// PMAlign模板文件夹路径
        /// </summary>
        public string PMAlignPatternFolder => ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + "\\" + SegPMAlignPatternFolder;

        /// <summary>
        /// PMAlign模板集合
        /// </summary>
        public Dictionary<string, CogPMAlignPattern> PMAlignPatterns { get; set; } = new Dictionary<string, CogPMAlignPattern>();

        /// <summary>
        /// SearchMax模板文件夹路径
        /// </summary>
        public string SearchMaxPatternFolder => ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + "\\" + SegSearchMaxPatternFolder;

        /// <summary>
        /// SearchMax模板集合
        /// </summary>
        public Dictionary<string, CogSearchMaxPattern> SearchMaxPatterns { get; set; } = new Dictionary<string, CogSearchMaxPattern>();

        /// <summary>
        /// 是否需要创建ROI图形
        /// </summary>
        public bool NeedCreateROIGraphic { get; set; }

        /// <summary>
        /// 脚针名标记显示模式
        /// </summary>
        public PinLabelMode LabelGraphicMode { get; set; } = PinLabelMode.HeadTail;

        /// <summary>
        /// Raised after each row edit and selection change with the affected row and a mode. For
        /// ClearSelection the row is that of the last selected pin found, or null when no pin was
        /// selected.
        /// </summary>
        public event PinRowChangedDelegate PinRowChanged;

        #endregion

        #region 数据交互

        /// <summary>
        /// File name is the part of DisplayName before the first underscore plus .setpin, so
        /// "SetPin1_Main" gives "SetPin1.setpin". Atoms in one RelativeFolder whose names share
        /// that prefix resolve to the same file.
        /// </summary>
        public string LocalFileName => Atom.DisplayName.Split('_')[0] + ".setpin";

        public string LocalFilePath => ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + "\\" + Atom.RelativeFolder + "\\" + LocalFileName;

        /// <summary>
        /// Same file name under the atom's previous relative folder; DoDeserialize falls back to it
        /// when the current path has no file.
        /// </summary>
        public string OldLocalFilePath => ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + "\\" + Atom.OldRelativeFolder + "\\" + LocalFileName;

        /// <summary>
        /// 获取输入的图像
        /// </summary>
        /// <returns></returns>
        public ICogImage GetInputImage()
        {
            return GetReferencedData(Image);
        }

        /// <summary>
        /// 获取处理的图像
        /// </summary>
        /// <returns></returns>
        public ICogImage GetImageForProcess()
        {
            // With UseCurrentCalibration the calibration tool's output image is used, and the
            // result is null while that tool is null; otherwise the referenced input image is
            // returned.
            if (UseCurrentCalibration)
            {
                return CalibForRunModeInnerAtom.CalibTool?.OutputImage;
            }
            else
            {
                return GetInputImage();
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 重置定位模板
        /// </summary>
        public void ResetFixturePattern()
        {
            // Replaces the fixture tool's pattern with a new empty one, discarding any pattern it
            // held.
            PMAlignInnerAtom.CogTool.Pattern = new CogPMAlignPattern();
        }

        /// <summary>
        /// 添加一行
        /// </summary>
        public void AddRow()
        {
            // Name and first index come from the existing rows; for example, with only Row1
            // holding pins 1 to 4, the new row is Row2 starting at 5.
            PinParameterRow row = new PinParameterRow(NewRowName(), NewFirstPinIndex());
            row.Count = DefaultPinCount;
            // Without keepHeadAndTail, UpdateRow rebuilds the pins, lays them out on the current
            // image and maps them into the fixture space.
            UpdateRow(row, SpaceName);
            Rows.Add(row);
            // The new row becomes current and any current pin is dropped before listeners are
            // told.
            CurrentRow = row;
            CurrentPin = null;
            PinRowChanged?.Invoke(row, PinRowChangeMode.Added);
        }

        /// <summary>
        /// 移除一行
        /// </summary>
        /// <param name="row"></param>
        public void RemoveRow(PinParameterRow row)
        {
            if (row == null)
            {
                return;
            }
            // Rows are matched by Name, not by reference, so a caller may pass another instance
            // with the same name; the event still reports the instance passed in.
            PinParameterRow current = Rows.FirstOrDefault(x => x.Name == row.Name);
            if (current != null)
            {
                // The index is taken before removal so the next row, which slides into that slot,
                // becomes current. Removing B from [A, B, C] selects C, removing C selects B, and
                // removing the only row leaves none.
                int index = Rows.IndexOf(current);

                // The current pin is dropped only when it belongs to the removed row.
                if (CurrentPin != null && CurrentPin.Row.Name == current.Name)
                {
                    CurrentPin = null;
                }

                Rows.Remove(current);

                if (Rows.Count > index)
                {
                    CurrentRow = Rows[index];
                }
                else if (Rows.Count > 0)
                {
                    CurrentRow = Rows[Rows.Count - 1];
                }
                else
                {
                    CurrentRow = null;
                }

                PinRowChanged?.Invoke(row, PinRowChangeMode.Removed);
            }
        }

        /// <summary>
        /// 复制一行
        /// </summary>
        /// <param name="row"></param>
        public void CopyRow(PinParameterRow row)
        {
            if (row == null)
            {
                return;
            }
            PinParameterRow current = Rows.FirstOrDefault(x => x.Name == row.Name);
            if (current != null)
            {
                // The copy gets a fresh name and starts after the highest pin index in use, then
                // its pin names are rebuilt from that index.
                PinParameterRow copy = current.Copy();
                copy.Name = NewRowName();
                copy.FirstPinIndex = NewFirstPinIndex();
                copy.UpdatePinNames();

                // The copy's ROIs move diagonally by the length of a pixel-space vector 2% of the
                // image width, mapped into the root space, so the copy shows beside the source.
                // For example, a 1000-pixel-wide image at 0.05 units per pixel gives 20 pixels, so
                // X and Y each grow by 1. Without an image the copy sits exactly on the source.
                ICogImage image = null;
                if (UseCurrentCalibration)
                {
                    image = CalibForRunModeInnerAtom.CalibTool?.OutputImage;
                }
                else
                {
                    image = GetReferencedData<ICogImage>(Image);
                }

                if (image != null)
                {
                    (image.GetTransform(".", "#") as CogTransform2DLinear).MapVector(image.Width * 0.02, 0, out double mapX, out double mapY);
                    double length = Math.Sqrt(mapX * mapX + mapY * mapY);
                    foreach (PinParameter pin in copy.Pins)
                    {
                        pin.ROI.CenterX += length;
                        pin.ROI.CenterY += length;
                    }
                }

                // Unlike AddRow, the copy does not become the current row and the selection is
                // unchanged.
                Rows.Add(copy);
                PinRowChanged?.Invoke(copy, PinRowChangeMode.Added);
            }
        }

        /// <summary>
        /// 上移一行
        /// </summary>
        /// <param name="row"></param>
        public void MoveUpRow(PinParameterRow row)
        {
            if (row == null)
            {
                return;
            }
            PinParameterRow current = Rows.FirstOrDefault(x => x.Name == row.Name);
            if (current != null)
            {
                // Removing and reinserting at index - 1 swaps the row with its predecessor; the
                // first row stays in place and raises no event.
                int index = Rows.IndexOf(current);
                if (index > 0)
                {
                    Rows.RemoveAt(index);
                    Rows.Insert(index - 1, current);

                    PinRowChanged?.Invoke(current, PinRowChangeMode.MoveUp);
                }
            }
        }

        /// <summary>
        /// 下移一行
        /// </summary>
        /// <param name="row"></param>
        public void MoveDownRow(PinParameterRow row)
        {
            if (row == null)
            {
                return;
            }
            PinParameterRow current = Rows.FirstOrDefault(x => x.Name == row.Name);
            if (current != null)
            {
                // Mirror of MoveUpRow: swaps the row with its successor, and the last row stays in
                // place with no event.
                int index = Rows.IndexOf(current);
                if (index < Rows.Count - 1)
                {
                    Rows.RemoveAt(index);
                    Rows.Insert(index + 1, current);

                    PinRowChanged?.Invoke(current, PinRowChangeMode.MoveDown);
                }
            }
        }

        /// <summary>
        /// 重命名一行
        /// </summary>
        /// <param name="row"></param>
        /// <param name="newName"></param>
        public bool RenameRow(PinParameterRow row, string newName)
        {
            if (row == null)
            {
                return false;
            }

            // Any row already named newName makes the rename fail, including the row itself, so
            // renaming to the current name returns false.
            if (Rows.Any(x => x.Name == newName))
            {
                return false;
            }

            PinParameterRow current = Rows.FirstOrDefault(x => x.Name == row.Name);
            if (current != null)
            {
                current.Name = newName;

                PinRowChanged?.Invoke(current, PinRowChangeMode.Renamed);

                return true;
            }
            // Also false when no row with the old name is in Rows.
            return false;
        }

        /// <summary>
        /// 更新脚位数量
        /// </summary>
        /// <param name="row"></param>
        /// <param name="count"></param>
        public void UpdatePinCount(PinParameterRow row, int count)
        {
            // keepHeadAndTail is true here, so UpdateRow only rebuilds the pins and skips the
            // automatic layout and space mapping that AddRow applies.
            row.Count = count;
            UpdateRow(row, SpaceName, true);

            PinRowChanged?.Invoke(row, PinRowChangeMode.PinChanged);
        }

        /// <summary>
        /// 修改起始脚位
        /// </summary>
        /// <param name="row"></param>
        /// <param name="index"></param>
        public bool UpdateFirstPinIndex(PinParameterRow row, int index)
        {
            // Only pin names are renumbered; ROIs are untouched and the method returns true for
            // every input.
            row.FirstPinIndex = index;
            row.UpdatePinNames();

            PinRowChanged?.Invoke(row, PinRowChangeMode.PinChanged);

            return true;
        }

        /// <summary>
        /// 清除所有Pin和行的选择
        /// </summary>
        public void ClearSelection()
        {
            // The last selected pin seen while clearing is kept so the event can report its row.
            PinParameter selection = null;
            foreach (PinParameterRow row in Rows)
            {
                row.Selected = false;
                foreach (PinParameter pin in row.Pins)
                {
                    if (pin.Selected)
                    {
                        selection = pin;
                    }
                    pin.Selected = false;
                }
            }
            CurrentPin = null;
            CurrentRow = null;

            PinRowChanged?.Invoke(selection?.Row, PinRowChangeMode.SelectionChanged);
        }

        /// <summary>
        /// 选中某个Pin
        /// </summary>
        /// <param name="selection"></param>
        public void SelectPin(PinParameter selection)
        {
            if (selection == null)
            {
                return;
            }
            // Pins are matched by Name across all rows; if several pins share that name, the last
            // one found becomes current. Rows without a match end up unselected.
            foreach (PinParameterRow row in Rows)
            {
                row.Selected = false;
                foreach (PinParameter pin in row.Pins)
                {
                    if (pin.Name == selection.Name)
                    {
                        pin.Row.Selected = true;
                        pin.Selected = true;
                        CurrentPin = pin;
                        CurrentRow = pin.Row;
                    }
                    else
                    {
                        pin.Selected = false;
                    }
                }
            }

            PinRowChanged?.Invoke(selection.Row, PinRowChangeMode.SelectionChanged);
        }

        /// <summary>
        /// 选中某一行
        /// </summary>
        /// <param name="selection"></param>
        public void SelectRow(PinParameterRow selection)
        {
            if (selection == null)
            {
                return;
            }
            // Pins in the chosen row keep their selection. The current pin is cleared only when a
            // pin of another row has the same name.
            foreach (PinParameterRow row in Rows)
            {
                if (row.Name == selection.Name)
                {
                    row.Selected = true;
                    CurrentRow = row;
                }
                else
                {
                    row.Selected = false;
                    foreach (PinParameter pin in row.Pins)
                    {
                        pin.Selected = false;
                        if (CurrentPin?.Name == pin.Name)
                        {
                            CurrentPin = null;
                        }
                    }
                }
            }

            PinRowChanged?.Invoke(selection, PinRowChangeMode.SelectionChanged);
        }

        public CogPMAlignPattern GetPMAlignPattern(string name)
        {
            // Lookup order: a blank name gives a new empty pattern, then the cache is checked,
            // then the first .evrinex file in the pattern folder whose name without extension
            // equals name. The comparison uses string ==, so case must match.
            if (string.IsNullOrWhiteSpace(name))
            {
                return new CogPMAlignPattern();
            }
            if (PMAlignPatterns.ContainsKey(name))
            {
                return PMAlignPatterns[name];
            }
            if (!Directory.Exists(PMAlignPatternFolder))
            {
                return new CogPMAlignPattern();
            }
            string file = Directory.GetFiles(PMAlignPatternFolder, "*.evrinex").FirstOrDefault(x => Path.GetFileNameWithoutExtension(x) == name) ?? "";
            if (!string.IsNullOrWhiteSpace(file))
            {
                // Only a file that loads as a CogPMAlignPattern is cached.
                var pattern = CogSerializerHelper.LoadObjectFromFile(file) as CogPMAlignPattern;
                if (pattern != null)
                {
                    PMAlignPatterns.Add(name, pattern);
                }
                return pattern;
            }
            else
            {
                // A name with no file gets a new empty pattern on each call and is not cached
                // here; PreLoadPatterns stores such results in the cache.
                return new CogPMAlignPattern();
            }
        }

        /// <summary>
        /// Same lookup as GetPMAlignPattern, over the SearchMax folder and cache.
        /// </summary>
        public CogSearchMaxPattern GetSearchMaxPattern(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return new CogSearchMaxPattern();
            }
            if (SearchMaxPatterns.ContainsKey(name))
            {
                return SearchMaxPatterns[name];
            }
            if (!Directory.Exists(SearchMaxPatternFolder))
            {
                return new CogSearchMaxPattern();
            }
            string file = Directory.GetFiles(SearchMaxPatternFolder, "*.evrinex").FirstOrDefault(x => Path.GetFileNameWithoutExtension(x) == name) ?? "";
            if (!string.IsNullOrWhiteSpace(file))
            {
                var pattern = CogSerializerHelper.LoadObjectFromFile(file) as CogSearchMaxPattern;
                if (pattern != null)
                {
                    SearchMaxPatterns.Add(name, pattern);
                }
                return pattern;
            }
            else
            {
                return new CogSearchMaxPattern();
            }
        }

        public void SavePMAlignPattern(string name, CogPMAlignPattern pattern)
        {
            // Writes the pattern to the folder as name.evrinex and then caches the object read
            // back from that file, so the cache holds the stored copy and not the caller's
            // instance.
            if (!Directory.Exists(PMAlignPatternFolder))
            {
                Directory.CreateDirectory(PMAlignPatternFolder);
            }

            string file = PMAlignPatternFolder + "\\" + name + ".evrinex";
            CogSerializerHelper.SaveObjectToFile(pattern, file);
            PMAlignPatterns[name] = CogSerializerHelper.LoadObjectFromFile(file) as CogPMAlignPattern;
        }

        /// <summary>
        /// Same save-then-reload as SavePMAlignPattern, for the SearchMax folder and cache.
        /// </summary>
        public void SaveSearchMaxPattern(string name, CogSearchMaxPattern pattern)
        {
            if (!Directory.Exists(SearchMaxPatternFolder))
            {
                Directory.CreateDirectory(SearchMaxPatternFolder);
            }

            string file = SearchMaxPatternFolder + "\\" + name + ".evrinex";
            CogSerializerHelper.SaveObjectToFile(pattern, file);
            SearchMaxPatterns[name] = CogSerializerHelper.LoadObjectFromFile(file) as CogSearchMaxPattern;
        }

        /// <summary>
        /// Names are file names without extension, in the order Directory.GetFiles returns them; a
        /// missing folder gives an empty list.
        /// </summary>
        public List<string> GetPMAlignPatternNames()
        {
            if (!Directory.Exists(PMAlignPatternFolder))
            {
                return new List<string>();
            }
            return Directory.GetFiles(PMAlignPatternFolder, "*.evrinex").Select(x => Path.GetFileNameWithoutExtension(x)).ToList();
        }

        /// <summary>
        /// Same listing as GetPMAlignPatternNames, over the SearchMax folder.
        /// </summary>
        public List<string> GetSearchMaxPatternNames()
        {
            if (!Directory.Exists(SearchMaxPatternFolder))
            {
                return new List<string>();
            }
            return Directory.GetFiles(SearchMaxPatternFolder, "*.evrinex").Select(x => Path.GetFileNameWithoutExtension(x)).ToList();
        }

        #endregion

        #region 数据交互

        /// <summary>
        /// The full setting goes to LocalFilePath only when the atom asks for attached files or the
        /// file is missing. The returned element is an empty Setting node, so the project XML
        /// carries no pin data and DoDeserialize reads the side file first.
        /// </summary>
        protected override XElement DoSerialize()
        {
            if (Atom.NeedSaveAttachFile || !File.Exists(LocalFilePath))
            {
                XElement ele = InnerExport();
                ele.SaveToDisk(LocalFilePath);
            }

            // Errors during the old-folder file handling are ignored so serialization still
            // returns its element.
            try
            {
                if (!File.Exists(OldLocalFilePath))
                {
                    File.Delete(OldLocalFilePath);
                }
            }
            catch
            {
            }

            return new XElement("Setting");
        }

        protected override XElement DoExport()
        {
            // Only patterns that a pin uses and that are already cached are written, under the
            // same relative folders inside ModuleExportPath. A pin whose pattern was never loaded
            // exports no file.
            IRealTimeInteropService irtService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            string localPmAlignFolder = Path.Combine(irtService.ModuleExportPath, SegPMAlignPatternFolder);
            if (!Directory.Exists(localPmAlignFolder))
            {
                Directory.CreateDirectory(localPmAlignFolder);
            }
            string localSearchMaxFolder = Path.Combine(irtService.ModuleExportPath, SegSearchMaxPatternFolder);
            if (!Directory.Exists(localSearchMaxFolder))
            {
                Directory.CreateDirectory(localSearchMaxFolder);
            }

            foreach (PinParameterRow row in Rows)
            {
                foreach (PinParameter pin in row.Pins)
                {
                    if (pin.Params.Method == SearchPinMethod.PMAlign && PMAlignPatterns.ContainsKey(pin.Params.PMAlignPatternName))
                    {
                        string file = localPmAlignFolder + "\\" + pin.Params.PMAlignPatternName + ".evrinex";
                        CogSerializerHelper.SaveObjectToFile(PMAlignPatterns[pin.Params.PMAlignPatternName], file);
                    }
                    else if (pin.Params.Method == SearchPinMethod.SearchMax && SearchMaxPatterns.ContainsKey(pin.Params.SearchMaxPatternName))
                    {
                        string file = localSearchMaxFolder + "\\" + pin.Params.SearchMaxPatternName + ".evrinex";
                        CogSerializerHelper.SaveObjectToFile(SearchMaxPatterns[pin.Params.SearchMaxPatternName], file);
                    }
                }
            }

            // The settings file goes to the root of the export path, and the returned element
            // records only its name so DoImport can find it.
            XElement innerEle = InnerExport();
            innerEle.SaveToDisk(Path.Combine(irtService.ModuleExportPath, LocalFileName));

            XElement ele = new XElement("Setting");
            ele.SetAttributeValue(SegExportFileName, LocalFileName);
            return ele;
        }

        /// <summary>
        /// Writes the image reference, display flags, one child per row in list order, the
        /// calibration choice and both inner atoms; InnerImport reads the same names, so the two
        /// must change together.
        /// </summary>
        private XElement InnerExport()
        {
            XElement ele = new XElement("Setting");
            ele.Add(new XElement(SegImage, Image.Serialize()));
            ele.SetAttributeValue(SegNeedCreateROIGraphic, NeedCreateROIGraphic);
            ele.SetAttributeValue(SegLabelGraphicMode, LabelGraphicMode);

            #region 导出参数

            XElement rowsEle = new XElement(SegRows);
            ele.Add(rowsEle);
            foreach (PinParameterRow row in Rows)
            {
                rowsEle.Add(row.Serialize());
            }

            #endregion

            #region 导出校正和定位器

            ele.SetAttributeValue(SegUseCurrentCalibration, UseCurrentCalibration);
            ele.Add(new XElement(SegCalibForRunMode, CalibForRunModeInnerAtom.Serialize()));

            ele.Add(new XElement(SegPMAlign, PMAlignInnerAtom.Serialize()));

            #endregion

            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Prefers the file in the current folder, then the one in the old folder, and only
            // then parses the passed element directly.
            string localFilePath = LocalFilePath;
            if (!File.Exists(localFilePath))
            {
                localFilePath = OldLocalFilePath;
            }
            if (File.Exists(localFilePath))
            {
                XElement innerEle = XElement.Load(localFilePath);
                InnerImport(innerEle);
            }
            else
            {
                InnerImport(ele);
            }
        }

        protected override void DoImport(XElement ele)
        {
            // Pattern folders under ModuleImportPath are created when absent so CopyDirectory has
            // a source, then copied over the local pattern folders. The copy runs before
            // InnerImport, whose PreLoadPatterns reads patterns from the local folders.
            IRealTimeInteropService irtService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
            string localPmAlignFolder = Path.Combine(irtService.ModuleImportPath, SegPMAlignPatternFolder);
            if (!Directory.Exists(localPmAlignFolder))
            {
                Directory.CreateDirectory(localPmAlignFolder);
            }
            string localSearchMaxFolder = Path.Combine(irtService.ModuleImportPath, SegSearchMaxPatternFolder);
            if (!Directory.Exists(localSearchMaxFolder))
            {
                Directory.CreateDirectory(localSearchMaxFolder);
            }
            CopyDirectory(localPmAlignFolder, PMAlignPatternFolder);
            CopyDirectory(localSearchMaxFolder, SearchMaxPatternFolder);

            // The file name comes from the attribute DoExport wrote.
            string exportFile = XmlHelper.GetAttributeValue(ele, SegExportFileName, (string)null);
            XElement innerEle = XElement.Load(Path.Combine(irtService.ModuleImportPath, exportFile));
            InnerImport(innerEle);
        }

        private void InnerImport(XElement ele)
        {
            // Expects the Image, Rows, CalibForRunMode and PMAlign children written by
            // InnerExport; a missing child leaves Element returning null, and the next call in the
            // chain throws.
            Image = CreateRefItem(ele.Element(SegImage).Element("RefItem")) as RefItem<ICogImage>;
            NeedCreateROIGraphic = XmlHelper.GetAttributeValue(ele, SegNeedCreateROIGraphic, false);
            // Missing attributes fall back to false and PinLabelMode.None, not to the HeadTail
            // default a new setting starts with.
            LabelGraphicMode = XmlHelper.GetAttributeValue(ele, SegLabelGraphicMode, PinLabelMode.None);

            #region 导入参数

            // Each row element becomes a new PinParameterRow appended to Rows in file order.
            foreach (XElement rowEle in ele.Element(SegRows).Elements())
            {
                Rows.Add(new PinParameterRow(rowEle));
            }

            // Patterns are loaded after all rows exist, so every name referenced by a pin goes
            // into a cache.
            PreLoadPatterns();

            #endregion

            #region 导入校正和定位器

            UseCurrentCalibration = XmlHelper.GetAttributeValue(ele, SegUseCurrentCalibration, false);
            CalibForRunModeInnerAtom.Deserialize(ele.Element(SegCalibForRunMode).Element("Atom"));
            // The calibration tool is reloaded only after its inner atom has been deserialized.
            CalibForRunModeInnerAtom.ReloadCalibTool();

            PMAlignInnerAtom.Deserialize(ele.Element(SegPMAlign).Element("Atom"));

            #endregion
        }

        /// <summary>
        /// Copies files recursively, overwriting same-named files in the destination and leaving
        /// other destination files in place.
        /// </summary>
        private void CopyDirectory(string sourceDir, string destinationDir)
        {
            if (!Directory.Exists(destinationDir))
            {
                Directory.CreateDirectory(destinationDir);
            }

            foreach (string file in Directory.GetFiles(sourceDir))
            {
                string fileName = Path.GetFileName(file);
                string destFile = Path.Combine(destinationDir, fileName);
                File.Copy(file, destFile, true);
            }

            foreach (string subDir in Directory.GetDirectories(sourceDir))
            {
                string dirName = Path.GetFileName(subDir);
                string destSubDir = Path.Combine(destinationDir, dirName);
                CopyDirectory(subDir, destSubDir);
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Returns Row followed by the smallest positive number not in use; with Row1 and Row3
        /// present it gives Row2.
        /// </summary>
        private string NewRowName()
        {
            string baseName = "Row";
            int index = 1;
            while (Rows.Any(r => r.Name == $"{baseName}{index}"))
            {
                index++;
            }
            return $"{baseName}{index}";
        }

        /// <summary>
        /// Continues after the highest pin index in any row; rows holding pins 1 to 4 and 10 to 12
        /// give 13, and with no rows numbering starts at 1.
        /// </summary>
        private int NewFirstPinIndex()
        {
            if (Rows.Count > 0)
            {
                return Rows.Max(x => x.Pins.Max(p => p.Index)) + 1;
            }
            return 1;
        }

        /// <summary>
        /// UpdatePins runs first so layout works on the rebuilt pin list. Layout is done in pixel
        /// space (#) and then mapped into spaceName, so callers pass the space that ROIs are kept
        /// in.
        /// </summary>
        public void UpdateRow(PinParameterRow row, string spaceName, bool keepHeadAndTail = false)
        {
            row.UpdatePins();

            //根据图像自动设置脚针位置
            if (!keepHeadAndTail)
            {
                AutoFitImage(row, "#");
                TransformRow("#", spaceName, ref row);
            }
        }

        /// <summary>
        /// 【旋转的脚针无法正确适配图像，请注意】
        /// 根据图像缩放ROI位置，保证其一定显示在图像内
        /// 注意！该方法默认是适配Pixel空间的，如果坐标图形在别的空间里，则效果不正确
        /// </summary>
        /// <param name="row"></param>
        private void AutoFitImage(PinParameterRow row, string currentSpaceName)
        {
            // Any exception, such as a null CalibTool while UseCurrentCalibration is set, ends the
            // layout without notice.
            try
            {
                ICogImage image = null;
                if (UseCurrentCalibration)
                {
                    image = CalibForRunModeInnerAtom.CalibTool.OutputImage;
                }
                else
                {
                    image = GetReferencedData<ICogImage>(Image);
                }
                if (image != null)
                {
                    // Maps pixel coordinates into currentSpaceName; with # as both spaces, as
                    // UpdateRow calls it, the pixel values stay as they are.
                    CogTransform2DLinear transform = image.GetTransform(currentSpaceName, "#") as CogTransform2DLinear;
                    int imageWidth = image.Width;
                    int imageHeight = image.Height;
                    // Pins are squares of side pinLen with gaps of half a side, spanning 10% to
                    // 90% of the width, since pinLen * (3n - 1) / 2 = 0.8 * width. With width 1000
                    // and 4 pins, pinLen is about 145.45 and the centers fall at 172.7, 390.9,
                    // 609.1 and 827.3, so the last edge is at 900.
                    double pinLen = imageWidth * 1.6 / (3 * row.Count - 1);
                    double startMargin = imageWidth * 0.1;
                    // pixelY works out to imageHeight / 2, so every pin sits on the image's
                    // vertical center line.
                    double middleOffset = (imageHeight - pinLen) * 0.5;
                    for (int i = 0; i < row.Pins.Count; i++)
                    {
                        double pixelX = startMargin + i * pinLen * 1.5 + pinLen * 0.5;
                        double pixelY = middleOffset + pinLen * 0.5;
                        transform.MapPoint(pixelX, pixelY, out double x, out double y);
                        row.Pins[i].ROI.CenterX = x;
                        row.Pins[i].ROI.CenterY = y;
                        // Width and height are scaled by the transform's X and Y scaling to match
                        // the mapped centers, and rotation and skew are reset to 0.
                        row.Pins[i].ROI.Width = pinLen * transform.ScalingX;
                        row.Pins[i].ROI.Height = pinLen * transform.ScalingY;
                        row.Pins[i].ROI.Rotation = 0;
                        row.Pins[i].ROI.Skew = 0;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps each pin ROI from oldSpaceName to newSpaceName through a CogRectangleAffine.
        /// Rotation and skew go from degrees to radians and back, so 30° becomes about 0.5236 rad
        /// before mapping. Without an image, pins are left as they are. Exceptions here, such as a
        /// null CalibTool, reach the caller.
        /// </summary>
        private void TransformRow(string oldSpaceName, string newSpaceName, ref PinParameterRow row)
        {
            ICogImage image = null;
            if (UseCurrentCalibration)
            {
                image = CalibForRunModeInnerAtom.CalibTool.OutputImage;
            }
            else
            {
                image = GetReferencedData<ICogImage>(Image);
            }
            CogTransform2DLinear transform = new CogTransform2DLinear();
            if (image != null)
            {
                transform = image.GetTransform(newSpaceName, oldSpaceName) as CogTransform2DLinear;
                foreach (PinParameter pin in row.Pins)
                {
                    CogRectangleAffine rect = new CogRectangleAffine()
                    {
                        CenterX = pin.ROI.CenterX,
                        CenterY = pin.ROI.CenterY,
                        SideXLength = pin.ROI.Width,
                        SideYLength = pin.ROI.Height,
                        Rotation = pin.ROI.Rotation / 180 * Math.PI,
                        Skew = pin.ROI.Skew / 180 * Math.PI
                    }.Map(transform, CogCopyShapeConstants.GeometryOnly) as CogRectangleAffine;

                    pin.ROI.CenterX = rect.CenterX;
                    pin.ROI.CenterY = rect.CenterY;
                    pin.ROI.Width = rect.SideXLength;
                    pin.ROI.Height = rect.SideYLength;
                    pin.ROI.Rotation = rect.Rotation * 180 / Math.PI;
                    pin.ROI.Skew = rect.Skew * 180 / Math.PI;
                }
            }
        }

        /// <summary>
        /// Loads the pattern for each pin's chosen method into its cache. This includes an empty
        /// pattern for names with no file, so DoExport later writes a file for every such pin.
        /// </summary>
        private void PreLoadPatterns()
        {
            foreach (PinParameterRow row in Rows)
            {
                foreach (PinParameter pin in row.Pins)
                {
                    if (pin.Params.Method == SearchPinMethod.PMAlign)
                    {
                        PMAlignPatterns[pin.Params.PMAlignPatternName] = GetPMAlignPattern(pin.Params.PMAlignPatternName);
                    }
                    else if (pin.Params.Method == SearchPinMethod.SearchMax)
                    {
                        SearchMaxPatterns[pin.Params.SearchMaxPatternName] = GetSearchMaxPattern(pin.Params.SearchMaxPatternName);
                    }
                }
            }
        }

        #endregion
    }
}
