/*
 * Bundles a fixed pipeline of inner tools (a PMAlign locating step, a feature step, and optionally
 * a result step) with a Cognex ToolBlock that can replace that pipeline in advanced mode. An image
 * enters through RegisterImage, which hands it to the step manager and to the ToolBlock's
 * InputImage terminal; RunPackge then runs either the steps or the ToolBlock, depending on
 * IsAdvanceMode. Results are fetched afterwards through InvokeFunc, which dispatches to getters
 * registered per command, and each getter reads from the step manager or from ToolBlock outputs
 * according to the same mode flag. The ToolBlock is persisted either embedded in the package XML
 * or in a per-atom .evrinex file, and the package's XML holds the step manager, the output names
 * and the mode.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.ToolBlock;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml.Linq;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.ImageProcessing;
namespace DALMELIO.CognexExt.Models.InnerAtoms
{
    /// <summary>
    /// Inner Atom Packge 用于提供给Atom继承使用，包含了特征获取的工具箱和相关操作
    /// </summary>
    public class InnerAtomPackge_FeatureGrabbing : IInnerAtomPackge
    {
        /// <summary>
        /// 结点编号
        /// </summary>
        public const string SegPackge = "InnerAtomPackge";
        /// <summary>
        /// ToolBlock默认存储路径
        /// </summary>
        private const string SegEvrinex = "Config\\FlowAndTool\\ModuleTool\\GuideTool\\";
        #region event
        /// <summary>
        /// 包被开始运行事件
        /// </summary>
        public event EventHandler PackgeStartRun;

        /// <summary>
        /// 图片被注册事件
        /// </summary>
        public event EventHandler<ICogImage> RegistedImage;

        /// <summary>
        /// 包状态改变事件
        /// </summary>
        public event EventHandler<bool> PackgeStatusChanged;

        /// <summary>
        /// 手动触发包状态改变事件
        /// </summary>
        /// <param name="status"></param>
        public void RaisePackgeStatusChanged(bool status)
        {
            // Only the event is raised; PackgeStatus itself is not changed here.
            PackgeStatusChanged?.Invoke(this, status);
        }
        #endregion

        /// <summary>
        /// 高级模式
        /// </summary>
        public bool IsAdvanceMode { get; set; } = false;
        /// <summary>
        /// 包状态
        /// </summary>
        public bool PackgeStatus { get; set; } = false;
        /// <summary>
        /// 步骤管理器
        /// </summary>
        public InnerAtomStepManager StepManager { get; set; }
        /// <summary>
        /// 被挂载的Atom
        /// </summary>
        public IAtom ParentAtom { get; private set; }
        /// <summary>
        /// 定位内嵌小工具
        /// </summary>
        public InnerAtom_PMAlign PMAlignInnerAtom { get; set; }
        /// <summary>
        /// 结果输出内嵌小工具
        /// </summary>
        public InnerAtom_FeatureGrabbingResult ResultInnerAtom { get; set; }
        /// <summary>
        /// 获取结果的步骤
        /// </summary>
        public InnerAtomStep ResultStep { get; set; }
        /// <summary>
        /// Coginex的ToolBlock内容
        /// </summary>
        public CogToolBlock CogToolBlock
        {
            get => ToolBlockData.ToolBlock;
        }

        /// <summary>
        /// Coginex的ToolBlock路径
        /// </summary>
        public ToolBlockData ToolBlockData { get => _toolBlockData; set => _toolBlockData = value; }
        /// <summary>
        /// All ToolBlock access (CogToolBlock, serialisation, cloning, disposal) goes through this
        /// one instance, so swapping ToolBlockData.ToolBlock changes what every member uses.
        /// </summary>
        ToolBlockData _toolBlockData = new ToolBlockData();
        /// <summary>
        /// 结果获取方法字典
        /// </summary>
        public Dictionary<PackgeCmdFunckInvoke, Func<object>> GetReusltFuncs { get; set; } = new Dictionary<PackgeCmdFunckInvoke, Func<object>>();
        /// <summary>
        /// X输出
        /// </summary>
        public string XOutputName { get; set; } = "X";
        /// <summary>
        /// Y输出
        /// </summary>
        public string YOutputName { get; set; } = "Y";
        /// <summary>
        /// R输出（多个通过;分割）
        /// </summary>
        public string ROutputName { get; set; } = "R";
        /// <summary>
        /// 记录输出
        /// </summary>
        public string RecordOutputName { get; set; }

        /// <summary>
        /// 内嵌小工具
        /// </summary>
        private string[] InnerAtomArray = new string[] {
            "FindLine",
            "FindCircle",
            "AngularBisector",
            "IntersectLineLine",
            "FitLineWithPoints",
            "FitLineWithSegments",
            "MiddleLine",
            "ParallelPointLine",
            "VerticalPointLine",
            "PMAlign",
    };
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="atom">挂载的Atom</param>
        /// <param name="defaultResultStep">是否添加默认结果输出步骤</param>
        public InnerAtomPackge_FeatureGrabbing(IAtom atom, bool defaultResultStep = true)
        {
            // All setup lives in InitPackge, so the same wiring is used on construction and on any
            // later reinitialisation.
            InitPackge(atom, defaultResultStep);
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="atom"></param>
        /// <param name="defaultResultStep"></param>
        public void InitPackge(IAtom atom, bool defaultResultStep = true)
        {
            ParentAtom = atom;
            // 包会默认添加定位和特征步骤，如果有改变需求，需重写当前包
            StepManager = new InnerAtomStepManager(ParentAtom);
            // The PMAlign step is added first and the feature step second, so they sit at
            // positions 0 and 1 ahead of the result step.
            var pmAlignStep = new InnerAtomStep(ParentAtom, "定位", StepManager, new string[] { "PMAlign" });
            PMAlignInnerAtom = pmAlignStep.AddInnerAtom("PMAlign") as InnerAtom_PMAlign;
            StepManager.AddStep(pmAlignStep);
            // The feature step receives InnerAtomArray, the list of tool names that step offers.
            var featureStep = new InnerAtomStep(ParentAtom, "特征", StepManager, InnerAtomArray);
            StepManager.AddStep(featureStep);
            // 初始化ToolBlock输入输出端
            InitCogToolBlock();
            // 注册输出工具
            if (defaultResultStep)
            {
                InnerAtomStep step;
                // The result step is inserted at index 2, directly after the locate and feature
                // steps; the cast throws if the created atom is not an
                // InnerAtom_FeatureGrabbingResult.
                ResultInnerAtom = (InnerAtom_FeatureGrabbingResult)AddSingleStep("FeatureGrabbingResult", "结果", 2, out step);
                ResultStep = step;
                // The three getters are registered only together with the result step, because in
                // normal mode they read ResultInnerAtom.Setting, which is set only on this path.
                RegisterFunc(PackgeCmdFunckInvoke.CmdGetPoint, GetResultPoint);
                RegisterFunc(PackgeCmdFunckInvoke.CmdGetAngle, GetResultAngle);
                RegisterFunc(PackgeCmdFunckInvoke.CmdGetRecord, GetResultRecord);
            }
        }
        /// <summary>
        /// 添加单小工具步骤
        /// </summary>
        /// <param name="InnerAtomName"></param>
        /// <param name="stepName"></param>
        /// <param name="Index"></param>
        /// <param name="stepOut"></param>
        /// <returns></returns>
        public InnerAtomBase AddSingleStep(string InnerAtomName, string stepName, int Index, out InnerAtomStep stepOut)
        {
            stepOut = new InnerAtomStep(ParentAtom, stepName, StepManager, new string[] { InnerAtomName });
            StepManager.InsertStep(stepOut, Index);
            // The step is inserted before its tool is added; the returned value is null when the
            // added atom is not an InnerAtomBase.
            return stepOut.AddInnerAtom(InnerAtomName) as InnerAtomBase;
        }
        /// <summary>
        /// 注册结果获取方法
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="func"></param>
        public void RegisterFunc(PackgeCmdFunckInvoke cmd, Func<object> func)
        {
            // Assigning through the indexer replaces any getter already registered for the same
            // command, rather than throwing.
            GetReusltFuncs[cmd] = func;
        }
        /// <summary>
        /// 调用结果获取方法
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object InvokeFunc(PackgeCmdFunckInvoke key)
        {
            // The command must have been registered: the dictionary indexer throws
            // KeyNotFoundException for an unknown key, and the null-conditional only covers a
            // registered null delegate.
            return GetReusltFuncs[key]?.Invoke();
        }
        /// <summary>
        /// 移除步骤
        /// </summary>
        /// <param name="Index"></param>
        /// <param name="disposeIt"></param>
        public void RemoveStep(int Index, bool disposeIt = false)
        {
            StepManager.RemoveStep(Index, disposeIt);
        }
        /// <summary>
        /// 获取包状态
        /// </summary>
        /// <returns></returns>
        public bool GetPackgeStatus()
        {
            // In normal mode the status reflects whether the steps are configured; advanced mode
            // always reports true, because the ToolBlock is not checked here.
            if (!IsAdvanceMode)
                PackgeStatus = StepManager.GetSettingStatus();
            else if (IsAdvanceMode == true)
                PackgeStatus = true;
            return PackgeStatus;
        }
        /// <summary>
        /// 运行包
        /// </summary>
        /// <returns></returns>
        public bool RunPackge()
        {
            // The start event fires before either run path, with null event arguments.
            PackgeStartRun?.Invoke(this, null);
            if (!IsAdvanceMode)
                return RunInnerAtoms();
            else if (IsAdvanceMode == true)
                return RunCogToolBlock(StepManager.CogImage);
            else return false;
        }
        /// <summary>
        /// 图片注册方法， 传递完图片后需要执行一次工具箱运行，才能拿结果
        /// </summary>
        /// <param name="atom"></param>
        /// <param name="image"></param>
        public void RegisterImage(IAtom atom,ICogImage image)
        {
            try
            {
                // A planar colour image is reduced to an intensity image covering its full width
                // and height, so both the steps and the ToolBlock receive a single-plane image.
                if (image is CogImage24PlanarColor)
                    image = CogImageConvert.GetIntensityImage(image, 0, 0, image.Width, image.Height);
                var cogimgItem = new Services.Zalnovio.OutputItem($"0_0", $"CogImageInput", false, typeof(Cognex.VisionPro.ICogImage), image, false);
                // The image is stored as reference data under the atom's id with key "0_0", which
                // is where the inner steps find their input.
                StepManager.RegisterInnerAtomData(atom.Id, new InnerRefAtomData(atom, null, cogimgItem, $"0_0"));
                // A ToolBlock loaded from a file or XML may lack the InputImage terminal that
                // InitCogToolBlock added, so its presence is checked and its absence is only
                // logged.
                if (CogToolBlock.Inputs.Contains("InputImage"))
                    CogToolBlock.Inputs["InputImage"].Value = image;
                else if (InstanceLogBase.IsErrorEnable)
                    RunningLog.WriteError(VPModule.Atoms, this.GetType().Name, atom.Owner, "0x004F0005", "");
                RegistedImage?.Invoke(this, image);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the caller gets no signal beyond the log
                // and the image may be only partly registered.
                if (InstanceLogBase.IsErrorEnable)
                    RunningLog.WriteError(VPModule.Atoms, this.GetType().Name, atom.Owner, "0x004F0006", ex.ToString());
            }
        }
        /// <summary>
        /// 工具箱输入结果输出
        /// </summary>
        private void InitCogToolBlock()
        {
            // These terminals are added to whichever ToolBlock ToolBlockData holds at
            // initialisation; the default X, Y and R output names point at the three output
            // terminals created here.
            CogToolBlock.Inputs.Add(new CogToolBlockTerminal("InputImage", new CogImage8Grey()));
            CogToolBlock.Outputs.Add(new CogToolBlockTerminal("X", 0.0));
            CogToolBlock.Outputs.Add(new CogToolBlockTerminal("Y", 0.0));
            CogToolBlock.Outputs.Add(new CogToolBlockTerminal("R", 0.0));
        }
        /// <summary>
        /// 运行数据内嵌小工具
        /// </summary>
        /// <returns></returns>
        private bool RunInnerAtoms()
        {
            if (StepManager.StartRun())
                return true;
            return false;
        }
        /// <summary>
        /// 运行ToolBlock
        /// </summary>
        /// <param name="calibedImage"></param>
        /// <returns></returns>
        private bool RunCogToolBlock(ICogImage calibedImage)
        {
            // Setting the input and running happen under one lock on the ToolBlock, so two runs of
            // the same block cannot interleave their inputs.
            lock (CogToolBlock)
            {
                if (CogToolBlock.Inputs.Contains("InputImage"))
                    CogToolBlock.Inputs["InputImage"].Value = calibedImage;
                CogToolBlock.Run();
            }
            // Only an Error result counts as failure; a Warning or Reject status still returns
            // true.
            if (CogToolBlock.RunStatus.Result == CogToolResultConstants.Error)
                return false;
            return true;
        }

        /// <summary>
        /// 获取坐标结果
        /// </summary>
        /// <returns></returns>
        private object GetResultPoint()
        {
            Object p = new Point(0, 0);
            if (!IsAdvanceMode)
                p = StepManager.GetInnerRefAtomData(ResultInnerAtom.Setting.PointOutputRefID)?.DataItem?.Value;
            if (IsAdvanceMode && XOutputName != null && YOutputName != null)
            {
                var outputs = (CogToolBlock.Outputs as CogToolBlockTerminalCollection);
                // A missing X or Y terminal leaves that coordinate at 0, while a present terminal
                // must hold a boxed double or the cast throws.
                double x = 0, y = 0;
                if (outputs.Contains(XOutputName))
                    x = (double)outputs[XOutputName].Value;
                if (outputs.Contains(YOutputName))
                    y = (double)outputs[YOutputName].Value;
                p = new Point(x, y);
            }
            // A non-null value that is not a Point makes this cast throw.
            if (p != null)
                return (Point)p;
            return new Point(0, 0);
        }
        /// <summary>
        /// 获取角度结果
        /// </summary>
        /// <returns></returns>
        private object GetResultAngle()
        {
            // -999.99 is the value returned when no angle is available in either mode.
            Object a = -999.99;
            if (!IsAdvanceMode)
            {
                a = StepManager.GetInnerRefAtomData(ResultInnerAtom.Setting.AngleOutputRefID)?.DataItem?.Value;
                if (a == null)
                    return -999.99;
                if (ResultInnerAtom.Setting.Rotation_180)
                    a = (double)a + 180.0;
                a = NormalizeToMinus180To180((double)a);
            }
            else if (IsAdvanceMode && ROutputName != null)
            {
                var outputs = (CogToolBlock.Outputs as CogToolBlockTerminalCollection);
                // In advanced mode the terminal value is returned as-is: neither Rotation_180 nor
                // normalisation is applied, and a non-double value makes the final cast throw.
                if (outputs.Contains(ROutputName))
                    a = outputs[ROutputName].Value;
            }
            if (a != null)
                return (double)a;
            return -999.99;
        }
        /// <summary>
        /// 规范角度范围在-180到180之间
        /// </summary>
        /// <param name="angleInDegrees"></param>
        /// <returns></returns>
        private double NormalizeToMinus180To180(double angleInDegrees)
        {
            // 第一步：将角度转换到0到360之间
            while (angleInDegrees < 0)
            {
                // Adding whole turns keeps the angle's direction while making it non-negative;
                // -190 becomes 170.
                angleInDegrees += 360;
            }
            // 第二步：处理大于360的情况
            angleInDegrees = angleInDegrees % 360;

            // 第三步：将角度转换到-180到180之间
            if (angleInDegrees > 180)
            {
                // Only values above 180 are shifted, so the result lies in (-180, 180]: 270
                // becomes -90, 370 becomes 10, and 180 stays 180.
                angleInDegrees -= 360;
            }

            return angleInDegrees;
        }
        /// <summary>
        /// 获取记录结果
        /// </summary>
        /// <returns></returns>
        private object GetResultRecord()
        {
            if (!IsAdvanceMode)
            {
                // With ResultImageOutput set to NONE, no record is built, so callers receive null.
                if (ResultInnerAtom.Setting.ResultImageOutput == FeatureGrabbingOutputImage.NONE)
                    return null;
                return StepManager.CreateRecord();
            }
            else if (IsAdvanceMode && RecordOutputName != null)
            {
                // The record is looked up by name among the last-run record's sub-records;
                // RecordOutputName is null by default, so advanced mode returns null until it is
                // set.
                var cogRecords = CogToolBlock.CreateLastRunRecord().SubRecords;
                if (cogRecords != null && cogRecords.ContainsKey(RecordOutputName))
                    return cogRecords[RecordOutputName];
                return null;

            }
            return null;
        }

        /// <summary>
        /// 获取ToolBlock文件路径
        /// </summary>
        /// <returns></returns>
        internal string GetEvrinexFilePath()
        {
            // The folder is the ZALNOVIO service folder plus the fixed relative segment, and it is
            // created on demand. The file is named after the parent atom id.
            var folder = ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IZalnovioService>().ZalnovioFolder + SegEvrinex;
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            // The path depends on ParentAtom.Id, so ParentAtom must be set, which InitPackge does
            // first.
            return folder + ParentAtom.Id + ".evrinex";
        }
        /// <summary>
        /// 保存ToolBlock文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="toolBlock"></param>
        /// <param name="saveAll"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        internal bool SaveEvrinex(string filePath, CogToolBlock toolBlock, bool saveAll, out string errorMessage)
        {
            try
            {
                using (new Performance("SaveEvrinex: " + filePath))
                {
                    errorMessage = string.Empty;

                    // The target folder is created if missing, so saving to a new location does
                    // not fail on a missing directory.
                    var dir = Path.GetDirectoryName(filePath);

                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }

                    CogSerializerHelper.SaveObjectToFile(toolBlock, filePath, saveAll);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including from the serializer, comes back as false plus the
                // exception message instead of propagating.
                errorMessage = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// 从文件加载ToolBlock
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="toolBlock"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        /// <exception cref="FileNotFoundException"></exception>
        internal bool LoadEvrinex(string filePath, out CogToolBlock toolBlock, out string errorMessage)
        {
            try
            {
                using (new Performance("LoadEVRINEX: " + filePath))
                {
                    errorMessage = string.Empty;

                    if (!File.Exists(filePath))
                    {
                        // The exception is caught a few lines below, so a missing file surfaces to
                        // callers as false with the path as the message.
                        throw new FileNotFoundException(filePath);
                    }

                    toolBlock = CogSerializerHelper.LoadObjectFromFile(filePath) as CogToolBlock;
                    // Content that deserialises to something other than a CogToolBlock leaves
                    // toolBlock null and returns false with a translated message.
                    if (toolBlock == null)
                    {
                        errorMessage = Translate("LoadEvrinexFailed");
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                toolBlock = null;
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 虚拟内存克隆ToolBlock
        /// </summary>
        /// <returns></returns>
        public CogToolBlock CloneToolBlock()
        {
            // The deep copy goes through the serializer with all options, so edits to the copy do
            // not reach the live ToolBlock.
            return CogSerializerHelper.DeepCopyObject(_toolBlockData.ToolBlock, CogSerializationOptionsConstants.All) as CogToolBlock;
        }
        /// <summary>
        /// 更新ToolBlockData数据
        /// </summary>
        public void UpdateToolBlockDataInfo()
        {
            // Only the path and name are refreshed; the ToolBlock itself is not reloaded.
            _toolBlockData.FullPath = GetEvrinexFilePath();
            _toolBlockData.Name=Path.GetFileNameWithoutExtension(_toolBlockData.FullPath);
        }
        /// <summary>
        /// 翻译当前系统功能句
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public string Translate(string v)
        {
            return TranslateHelper.Translate(v);
        }
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele"></param>
        public void Deserialize(XElement ele)
        {
            // The step manager is restored first; every later element is optional and replaces the
            // current value only when present.
            StepManager.Deserialize(ele.Element("InnerAtomStepManager"));
            var advanceModeString = ele.Element(nameof(IsAdvanceMode))?.Value;
            // An IsAdvanceMode value that does not parse as a bool keeps the current mode.
            if (advanceModeString != null && bool.TryParse(advanceModeString, out bool value))
                IsAdvanceMode = value;
            var XPortName = ele.Element(nameof(XOutputName))?.Value;
            if (XPortName != null)
                XOutputName = XPortName;
            var YPortName = ele.Element(nameof(YOutputName))?.Value;
            if (YPortName != null)
                YOutputName = YPortName;
            var AnglePortName = ele.Element(nameof(ROutputName))?.Value;
            if (AnglePortName != null)
                ROutputName = AnglePortName;
            var RecordPortName = ele.Element(nameof(RecordOutputName))?.Value;
            // Serialize writes a null RecordOutputName as an empty element, which reads back here
            // as an empty string, not null.
            if (RecordPortName != null)
                RecordOutputName = RecordPortName;
            // An embedded ToolBlock element takes priority. Without one, the block is loaded from
            // the per-atom .evrinex file, and that file must already exist.
            var toolBlockDataNode = ele.Element(nameof(ToolBlockData));
            if (toolBlockDataNode != null)
                SetCogToolContentFromXML(toolBlockDataNode);
            else
                UpdateEVRINEXFile(GetEvrinexFilePath());
        }
        /// <summary>
        /// 更新本地的Vpp保存文件
        /// </summary>
        /// <param name="path"></param>
        public void UpdateEVRINEXFile(string path)
        {
            var fullPath = GetEvrinexFilePath();
            // A different source file overwrites the per-atom file, so the package always loads
            // from its own copy.
            if (path != fullPath)
                File.Copy(path, fullPath, true);
            if (LoadEvrinex(GetEvrinexFilePath(), out var evrinexToolBlock, out var errorString))
            {
                // The loaded block replaces the current one, and path and name are updated only
                // after a successful load.
                _toolBlockData.ToolBlock = evrinexToolBlock;
                _toolBlockData.FullPath = GetEvrinexFilePath();
                _toolBlockData.Name = Path.GetFileNameWithoutExtension(_toolBlockData.FullPath);
            }
            else
            {
                // On failure the previous ToolBlock stays in place and only a log entry records
                // the error.
                if (InstanceLogBase.IsErrorEnable)
                    RunningLog.WriteError(VPModule.Atoms, this.GetType().Name, ParentAtom.Owner, "0x004F0007", errorString);
                return;
            }
        }
        /// <summary>
        /// 系列化
        /// </summary>
        /// <returns></returns>
        public XElement Serialize()
        {
            XElement ele = new XElement(SegPackge);
            // Element names come from nameof, matching the names Deserialize reads back.
            ele.Add(StepManager.Serialize());
            ele.Add(new XElement(nameof(XOutputName), XOutputName));
            ele.Add(new XElement(nameof(YOutputName), YOutputName));
            ele.Add(new XElement(nameof(ROutputName), ROutputName));
            ele.Add(new XElement(nameof(RecordOutputName), RecordOutputName));
            ele.Add(new XElement(nameof(IsAdvanceMode), IsAdvanceMode));
            // The whole tool block is embedded as serialised text, so the XML can restore it
            // without the .evrinex file.
            ele.Add(new XElement(nameof(ToolBlockData), GetToolBlockDataXMLContent()));
            return ele;
        }
        /// <summary>
        /// 获取ToolBlock文件的内容
        /// </summary>
        /// <returns></returns>
        public XElement GetToolBlockDataXMLContent()
        {
            // The serialised block is stored as element text, so XElement escapes it and no
            // separate file is needed to restore it.
            return new XElement("ToolBlock") { Value = CogSerializerHelper.SaveObjectToString(ToolBlockData.ToolBlock, CogSerializationOptionsConstants.All) };
        }
        /// <summary>
        /// 通过ToolBlock节点写入当前ToolBlock
        /// </summary>
        /// <param name="node"></param>
        public void SetCogToolContentFromXML(XElement node)
        {
            var blockString = XmlHelper.GetValue<string>(node);
            // If the text does not deserialise to a CogToolBlock, the as cast sets the ToolBlock
            // to null.
            ToolBlockData.ToolBlock = CogSerializerHelper.LoadObjectFromString(blockString, CogSerializationOptionsConstants.All) as CogToolBlock;
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // The ToolBlock is disposed before the step manager; a null block is skipped, but
            // StepManager must be set.
            ToolBlockData.ToolBlock?.Dispose();
            StepManager.Dispose();
        }
    }
}
