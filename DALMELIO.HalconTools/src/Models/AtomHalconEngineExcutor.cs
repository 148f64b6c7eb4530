/*
 * Runs an HDevEngine procedure as a pipeline atom. Validate resolves and checks the hdev file
 * named in the setting, and only on success creates the procedure call that DoRun reuses. DoRun
 * turns referenced input data into iconic objects and control tuples, executes the call, writes
 * the results into the output items, and publishes a display record. Halcon objects created from
 * inputs are disposed after each run, and Halcon values left in the output items are disposed at
 * the start of the next run. StartServerDebug follows the same input/output path on its own call
 * while the engine's debug server waits for a debugger, raising DebugModeChanged at each stage.
 */
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using HalconDotNet;
using DALMELIO.HalconTools.Models.Base;
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
namespace DALMELIO.HalconTools.Models
{
    /// <summary>
    /// 使用HDevEngine执行hdev文件的处理程序
    /// </summary>
    public class AtomHalconEngineExcutor : AtomHalconBase, IDisposable, IAtomHalcon
    {
        /// <summary>
        /// Name of the output item that carries the IHalconRecord built after each run; it is
        /// registered in SetDefaultOutputItems and filled by DoRun and StartServerDebug.
        /// </summary>
        public const string CONST_OUTPUT_RESULT_RECORD = "ResultRecord";
        /// <summary>
        /// Set in the constructor, so every instance, clones included, gets its own engine; Dispose
        /// releases it.
        /// </summary>
        public readonly HDevEngine MyEngine = null;// halconTool中普通工具共用的halconEngine

        /// <summary>
        /// Typed reference to the same object that CreateSetting also assigns to base.Setting.
        /// </summary>
        private AtomHalconEngineExcutorSetting _setting;

        public event EventHandler<DebugModeStatus> DebugModeChanged;

        /// <summary>
        /// Off-screen buffer window handed to the engine's operator implementation, so window
        /// operators inside the procedure have a target without showing anything.
        /// </summary>
        public HTuple virtualWindow { get; set; }
        HalconRecord CurrentHRecord { get; set; }
        HalconRecord ResultHRecord { get; set; }
        HDevProcedureCall procedureCall { get; set; }
        /// <summary>
        /// Halcon objects created here while converting inputs; DoRun's finally block disposes and
        /// clears them. Values passed through unchanged (HObject, HTuple) are not added, so their
        /// owners keep them alive.
        /// </summary>
        List<HObject> inputHobjElements = new List<HObject>();
        List<HTuple> inputHtupleElemts = new List<HTuple>();

        /// <summary>
        /// Outputs fetched from a procedure call, kept so they can be disposed before the next run
        /// fetches new ones.
        /// </summary>
        List<HObject> outputHobjElements = new List<HObject>();
        List<HTuple> outputHtupleElemts = new List<HTuple>();

        public AtomHalconEngineExcutor() : base()
        {
            // 因为halcon Gui Define Op会调用窗口，千万不能放到初始化函数中去
            if (MyEngine == null)
            {
                MyEngine = new HDevEngine();
                // External procedures called from the hdev program are looked up in the procedures
                // folder under ServiceManager.RootPath.
                MyEngine.SetProcedurePath(System.IO.Path.Combine(DALMELIO.Core.ServiceManager.RootPath, @"procedures"));
            }
            HTuple tempWindow;
            // A 500x500 window of type "buffer" is off-screen, so nothing appears on the desktop.
            HOperatorSet.OpenWindow(0, 0, 500, 500, 0, "buffer", "", out tempWindow);
            virtualWindow?.Dispose();
            virtualWindow = tempWindow;
            // Routes the program's window operators to the single virtual window through
            // HDevOpMultiWindowImpl.
            MyEngine.SetHDevOperators(new HDevOpMultiWindowImpl(new HTuple[] { virtualWindow }));
        }
        public void Dispose()
        {
            // Output values are released first, then the window, the setting and finally the
            // engine that produced them.
            DisposeOutputHalconElement();

            virtualWindow?.Dispose();
            _setting.Dispose();
            MyEngine?.Dispose();
        }
        public override IAtom Clone()
        {
            // The new instance already owns its own engine and buffer window from the constructor
            // before DoClone is applied to it.
            var atom = new AtomHalconEngineExcutor();// 消除构造函数的影响
            DoClone(atom);
            return atom;
        }
        
        public override bool Validate()
        {
            // Each failed check below adds a build message and clears the result; warnings leave
            // it unchanged.
            bool baseResult = base.Validate();
            // 检查Hdev文件是否存在
            var hdevPath = _setting.HdevFileFullPath;
            if (hdevPath != null)
            {
                // A path without a drive colon is taken as relative to the ZALNOVIO folder.
                if (!hdevPath.Contains(@":"))
                { // 加载相对路径
                    var zalnovioService = ServiceManager.Instance?.GetService<IZalnovioService>();
                    // A relative value such as "tools\a.hdev" is joined onto ZalnovioFolder.
                    hdevPath = System.IO.Path.Combine(zalnovioService?.ZalnovioFolder, hdevPath);
                }
                // A missing file is an error and skips the load-status and timestamp checks.
                if (!System.IO.File.Exists(hdevPath))
                {
                    AppendBuildMessage("0x0043002B", hdevPath ?? "", InfoType.Error);
                    baseResult = false;
                }
                else
                {// 判断文件加载状态
                    if (!_setting.hdevFileLoadStatus)
                    {
                        AppendBuildMessage("0x0043002C", _setting.hdevFileLoadMessage ?? "", InfoType.Error);
                        baseResult = false;
                    }
                    if (!_setting.hProcdureLoadStatus)
                    {
                        AppendBuildMessage("0x0043002D", _setting.hProcdureLoadMessage ?? "", InfoType.Error);
                        baseResult = false;
                    }
                    // A file that changed on disk after its content was recorded only raises a
                    // warning; validation can still pass.
                    if (new System.IO.FileInfo(hdevPath).LastWriteTime != _setting.MyHdevContent.file_lastWriteTime)
                    {
                        AppendBuildMessage("0x0043002E", "", InfoType.Warning);
                    }
                }
            }
            else
            {
                AppendBuildMessage("0x0043002F", "", InfoType.Error);
                baseResult = false;
            }
            // 生成Call
            procedureCall?.Dispose();
            // The old call is dropped on every validation, so a failed validation leaves
            // procedureCall null.
            procedureCall = null;
            if (baseResult)
            {
                // Created once per successful validation and reused by every DoRun, which resets
                // it before setting inputs.
                procedureCall = _setting.HProcedure.CreateCall();
            }
            return baseResult;
        }
        protected override void CreateSetting()
        {
            this._setting = new AtomHalconEngineExcutorSetting(this);
            base.Setting = this._setting;
        }
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(CONST_OUTPUT_RESULT_RECORD, true, typeof(IHalconRecord), CONST_OUTPUT_RESULT_RECORD, false);
        }
        /// <summary>
        /// The order matters: Reset clears parameters from the previous execution, inputs are set
        /// next, and outputs can only be read after Execute.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            DisposeOutputHalconElement();// 每次执行必须释放旧输出结果
            var status = base.DoRun();
            
            try
            {
                // These lists still hold objects fetched by the previous run; releasing them frees
                // Halcon memory before new outputs are fetched.
                outputHobjElements.ForEach(x => x?.Dispose());
                outputHobjElements.Clear();
                outputHtupleElemts.ForEach(x => x?.Dispose());
                outputHtupleElemts.Clear();
                procedureCall.Reset();
                SetInputParams(procedureCall);
                procedureCall.Execute();
                GetOutputParams(procedureCall);

                var result = CreateResultRecord();
                ChangeOutputValueByName(CONST_OUTPUT_RESULT_RECORD, result);
                // Reached only if every step succeeded; any exception skips this and leaves the
                // finally block to release the inputs.
                status = AtomStatus.ModuleExecuteEnd;
            }
            catch ( Exception ex )
            {
                throw ex;
            }
            finally
            {
                // Only inputs converted by this atom are in these lists, so HObject or HTuple
                // values taken from other atoms stay alive.
                inputHobjElements.ForEach(x => x?.Dispose());
                inputHobjElements.Clear();
                inputHtupleElemts.ForEach(x => x?.Dispose());
                inputHtupleElemts.Clear();
            }
            return status;
        }
        /// <summary>
        /// True for arrays whose element type is primitive or decimal: int[] and double[] pass,
        /// string[] and object[] do not.
        /// </summary>
        bool IsNumericArray(object o)
        {
            if (o is Array arr)
            {
                var elemType = arr.GetType().GetElementType();
                return elemType != null && (elemType.IsPrimitive || elemType == typeof(decimal));
            }
            return false;
        }
        /// <summary>
        /// Iconic inputs are bound first, then control inputs. A value that fits no branch is
        /// logged and its parameter left unset rather than throwing.
        /// </summary>
        void SetInputParams(HDevProcedureCall procedureCall)
        {
            foreach (var param in _setting.InputObjectItemConfigs)
            {
                // 是否能转化为 Halcon对象
                var dataValue = _setting.GetReferencedData(param.Item);
                // A VPImage is converted to an HImage; if conversion yields null the parameter is
                // skipped without a log entry.
                if (dataValue is VPImage vpDis)
                {
                    var image = VPHalconHelper.PraseVpImageToHImage(vpDis);
                    if (image != null)
                    {
                        inputHobjElements.Add(image);
                        procedureCall.SetInputIconicParamObject(param.Name, image);
                    }
                }
                else if (dataValue is IBitmap bitmap)
                {
                    // An IBitmap takes two steps: the image service turns it into a VPImage, which
                    // is then converted to an HImage.
                    var pvImage = ServiceManager.Instance.GetService<IImageService>().BitmapToVPImage(bitmap);
                    var image = VPHalconHelper.PraseVpImageToHImage(pvImage);
                    if (image != null)
                    {
                        inputHobjElements.Add(image);
                        procedureCall.SetInputIconicParamObject(param.Name, image);
                    }
                }
                else if (dataValue is HObject hObject)
                {
                    // An HObject is passed as is and is not tracked, so its owner remains
                    // responsible for disposing it.
                    procedureCall.SetInputIconicParamObject(param.Name, hObject);
                }
                else
                {
                    RunningLog.WriteError(VPModule.HalconTools, GetType().Name, Owner, "0x00430021"
                                          , $"Type Can not parse to HObject :  {dataValue?.GetType()}");
                }
            }

            foreach (var param in _setting.InputTupleItemConfigs)
            {
                var dataValue = _setting.GetReferencedData(param.Item);
                // Boxed numbers, bools and other value types become one-element tuples; arrays are
                // reference types and fall through to the array branch.
                if (dataValue is ValueType)
                {
                    var tuple = new HTuple((ValueType)dataValue);
                    inputHtupleElemts.Add(tuple);
                    procedureCall.SetInputCtrlParamTuple(param.Name, tuple);
                }
                else if (dataValue is string)
                {
                    var tuple = new HTuple(dataValue as string);
                    inputHtupleElemts.Add(tuple);
                    procedureCall.SetInputCtrlParamTuple(param.Name, tuple);
                }
                else if (IsNumericArray(dataValue) || dataValue is string[])
                {
                    var tuple = new HTuple();
                    if (dataValue is Array arr)
                    {
                        foreach (var t in arr)
                        {
                            tuple.Append(new HTuple(t));
                        }
                    }
                    inputHtupleElemts.Add(tuple);
                    procedureCall.SetInputCtrlParamTuple(param.Name, tuple);
                }
                else if (dataValue is HTuple tuple)
                {
                    procedureCall.SetInputCtrlParamTuple(param.Name, tuple);
                }
                else
                {
                    RunningLog.WriteError(VPModule.HalconTools, GetType().Name, Owner, "0x00430022"
                        , $"Type Can not parse to HObject :   {dataValue?.GetType()}");
                }

            }
        }
        /// <summary>
        /// For each configured output, the previous Value is disposed, the new value is read by
        /// SourceProcedureName, and it is published under ProcedureOutputName.
        /// </summary>
        void GetOutputParams(HDevProcedureCall procedureCall)
        {
            foreach (var oc in _setting.OutputObjectItemConfigs)
            {
                if (oc.Value is IDisposable d && d != null)
                    d.Dispose();
                var iconic = procedureCall.GetOutputIconicParamObject(oc.SourceProcedureName);// 接收的对象如果不释放会导致5000个对象触发泄露
                outputHobjElements.Add(iconic);// 记录对象，避免泄露
                HTuple entityType;
                // The object's class decides the path: only objects of class "image" are
                // converted, and only when TryPraseToBitmap is set.
                HOperatorSet.GetObjClass(iconic, out entityType);
                if (oc.TryPraseToBitmap && entityType.S == "image")
                {
                    // The converted VPImage is stored in oc.Value, while the output item receives
                    // an IBitmap the image service builds from it.
                    var bitmap = VPHalconHelper.PraseHImageToVPImage(new HImage(iconic));
                    if (bitmap != null)
                    {
                        oc.Value = bitmap;
                        var ibitmap = ServiceManager.Instance.GetService<IImageService>().CreateBitmap(bitmap);
                        ChangeOutputValueByName(oc.ProcedureOutputName, ibitmap);
                    }
                    else
                    {
                        oc.Value = null;
                        // A failed conversion clears both the stored value and the published
                        // output instead of keeping the previous image.
                        ChangeOutputValueByName(oc.ProcedureOutputName, null);
                    }
                }
                else
                {
                    // Non-image objects, or images with conversion turned off, are published as
                    // the raw HObject.
                    oc.Value = iconic;
                    ChangeOutputValueByName(oc.ProcedureOutputName, iconic);
                }
            }
            // Tuples stay as HTuple when DataType is HTuple; any other DataType goes through
            // PraseAndWriteData.
            foreach (var oc in _setting.OutputTupleItemConfigs)
            {
                if (oc.Value is IDisposable d && d != null)
                    d.Dispose();
                var data = procedureCall.GetOutputCtrlParamTuple(oc.SourceProcedureName);
                outputHtupleElemts.Add(data);
                oc.Value = data;

                if (oc.DataType != typeof(HTuple))
                {
                    PraseAndWriteData(oc, data);
                }
                else
                {
                    ChangeOutputValueByName(oc.ProcedureOutputName, data);
                }
            }
        }
        /// <summary>
        /// Maps a tuple onto the output's configured type. Scalar types take only the first
        /// element, so tuple [3, 7] with DataType int publishes 3; array types take every element.
        /// An empty tuple publishes nothing, leaving the output's earlier value. Scalar casts catch
        /// and log their errors, while array casts let an exception reach the caller.
        /// </summary>
        void PraseAndWriteData(ProcedureOutputItem oc, HTuple data)
        {
            if (data.Length >= 1)
            {
                if (oc.DataType == typeof(int))
                {
                    try
                    {
                        ChangeOutputValueByName(oc.ProcedureOutputName, (int)data[0]);
                    }
                    catch (Exception ex)
                    {
                        RunningLog.WriteError(VPModule.HalconTools, GetType().Name, Owner, "0x00430023", ex.ToString());
                    }
                }
                else if (oc.DataType == typeof(int[]))
                {
                    int[] results = new int[data.Length];
                    for (int i = 0; i < data.Length; i++)
                    {
                        results[i] = (int)data[i];
                    }
                    ChangeOutputValueByName(oc.ProcedureOutputName, results);
                }
                else if (oc.DataType == typeof(double))
                {
                    try
                    {
                        ChangeOutputValueByName(oc.ProcedureOutputName, (double)data[0]);
                    }
                    catch (Exception ex)
                    {
                        RunningLog.WriteError(VPModule.HalconTools, GetType().Name, Owner, "0x00430024", ex.ToString());
                    }
                }
                else if (oc.DataType == typeof(double[]))
                {
                    double[] results = new double[data.Length];
                    for (int i = 0; i < data.Length; i++)
                    {
                        results[i] = (double)data[i];
                    }
                    ChangeOutputValueByName(oc.ProcedureOutputName, results);
                }
                else if (oc.DataType == typeof(string))
                {
                    try
                    {
                        ChangeOutputValueByName(oc.ProcedureOutputName, (string)data[0]);
                    }
                    catch (Exception ex)
                    {
                        RunningLog.WriteError(VPModule.HalconTools, GetType().Name, Owner, "0x00430025", ex.ToString());
                    }
                }
                else if (oc.DataType == typeof(string[]))
                {
                    string[] results = new string[data.Length];
                    for (int i = 0; i < data.Length; i++)
                    {
                        results[i] = (string)data[i];
                    }
                    ChangeOutputValueByName(oc.ProcedureOutputName, results);
                }
                else if (oc.DataType == typeof(object))
                {
                    try
                    {
                        ChangeOutputValueByName(oc.ProcedureOutputName, data[0].O);
                    }
                    catch (Exception ex)
                    {
                        RunningLog.WriteError(VPModule.HalconTools, GetType().Name, Owner, "0x00430026", ex.ToString());
                    }
                }
                else if (oc.DataType == typeof(object[]))
                {
                    object[] results = new object[data.Length];
                    for (int i = 0; i < data.Length; i++)
                    {
                        results[i] = data[i].O;
                    }
                    ChangeOutputValueByName(oc.ProcedureOutputName, results);
                }
                else
                {
                    // An unsupported type publishes the raw tuple and logs an error; returning
                    // here skips the dispose at the end, so the published tuple stays usable.
                    ChangeOutputValueByName(oc.ProcedureOutputName, data);
                    RunningLog.WriteError(VPModule.HalconTools, GetType().Name, Owner, "0x00430027"
                       , $"can not parse HTuple to {oc.DataType}");
                    return;
                }

                data?.Dispose();
            }
        }
        
        /// <summary>
        /// Lets the catch block observe corrupted-state exceptions from native Halcon code on .NET
        /// Framework, so the finally block can still stop the debug server.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]// 保证调试状态 关闭
        public void StartServerDebug()
        {
            try
            {
                DebugModeChanged?.Invoke(this, DebugModeStatus.DebugOn);// 开启
                MyEngine.StartDebugServer();//启动后状态为 待调试
                IHalconRecord result;
                // A separate call disposed by the using block, so the call created by Validate and
                // used by DoRun is left untouched.
                using (var procedureCall =_setting.HProcedure.CreateCall())
                {
                    SetInputParams(procedureCall);
                    DebugModeChanged?.Invoke(this, DebugModeStatus.Waiting);
                    // With this flag set, Execute waits until a debugger connects to the engine's
                    // debug server before running the program.
                    procedureCall.SetWaitForDebugConnection(true);
                    DebugModeChanged?.Invoke(this, DebugModeStatus.Debuging);
                    procedureCall.Execute();

                    GetOutputParams(procedureCall);
                }

                result = CreateResultRecord();
                ChangeOutputValueByName(CONST_OUTPUT_RESULT_RECORD, result);
                Status = AtomStatus.ModuleExecuteEnd;
            }
            catch (Exception ex)
            {
                // Both branches log the full exception; only the log code differs, chosen by
                // whether the message contains this text.
                if (ex.Message.Contains("受保护的内存"))
                {
                    RunningLog.WriteError(VPModule.HalconTools, GetType().Name, Owner, "0x00430028", ex.ToString());
                }
                else
                {
                    RunningLog.WriteError(VPModule.HalconTools, GetType().Name, Owner, "0x00430029", ex.ToString());
                }
                // Unlike DoRun, failures are logged and turned into an error status rather than
                // rethrown.
                Status = AtomStatus.ModuleExecuteEnd_Error;
            }
            finally
            {
                // Runs on success and on failure, so the debug server is stopped and listeners
                // always receive DebugOff last.
                MyEngine.StopDebugServer();
                DebugModeChanged?.Invoke(this, DebugModeStatus.DebugOff);
            }
        }
        /// <summary>
        /// 创建输出记录包括 输出对象和halcon元素用于显示
        /// </summary>
        /// <returns></returns>
        public override IHalconRecord CreateResultRecord()
        {
            // The previous record is disposed before a new one replaces it, so only one result
            // record is alive at a time.
            ResultHRecord?.Dispose();
            ResultHRecord = null;
            ResultHRecord = new HalconRecord();
            // 寻找原始图像
            foreach (var param in _setting.InputObjectItemConfigs)
            {
                var dataValue = _setting.GetReferencedData(param.Item);
                if (dataValue is VPImage vpDis)
                {
                    var image = VPHalconHelper.PraseVpImageToHImage(vpDis);
                    if (image != null)
                    {
                        ResultHRecord.SetImage(image);
                    }
                    break;
                }
            }
            // 仅输出xld对象没有输出图片
            foreach (var item in OutputItems.Items)
            {
                var value = OutputItems.GetValueByName(item.Name);
                // Only HObject outputs that are not HImage are overlaid in green; outputs
                // converted to IBitmap are not HObject and are left out.
                if (value is HObject hObject && !(value is HImage))
                {
                    ResultHRecord.DisplayObjects.Add(new HalconDisplyObject()
                    {
                        DispHObject = hObject,
                        Color = "green",
                    });
                }
            }
            return ResultHRecord;
        }
        /// <summary>
        /// 创建处理前的结果记录包括处理的源图像
        /// </summary>
        /// <returns></returns>
        public override IHalconRecord CreateCurrentRecord()
        {
            // As in CreateResultRecord, the previous record is released before a new one is built.
            CurrentHRecord?.Dispose();
            CurrentHRecord = null;
            CurrentHRecord = new HalconRecord();
            // 寻找原始图像中第一个图像作为输入
            foreach (var param in _setting.InputObjectItemConfigs)
            {
                var dataValue = _setting.GetReferencedData(param.Item);
                if (dataValue is VPImage vpDis)
                {
                    var image = VPHalconHelper.PraseVpImageToHImage(vpDis);
                    if (image != null)
                    {
                        CurrentHRecord.SetImage(image);
                    }
                    // Stops at the first VPImage input, even when its conversion fails and the
                    // record has no image.
                    break;
                }
            }
            return CurrentHRecord;
        }
        /// <summary>
        /// Disposes HObject and HTuple values currently held by the output items; other values such
        /// as IBitmap, arrays and the result record are left alone.
        /// </summary>
        void DisposeOutputHalconElement()
        {
            foreach (var item in OutputItems.Items)
            {
                var value = OutputItems.GetValueByName(item.Name);
                if (value is HObject hObject)
                {
                    if (hObject != null)
                        hObject.Dispose();
                }
                else if (value is HTuple hTuple)
                {
                    hTuple?.Dispose();
                }
            }
        }
    }
}
