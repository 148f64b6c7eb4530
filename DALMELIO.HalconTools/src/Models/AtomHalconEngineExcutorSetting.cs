/*
 * Holds the settings of an atom that runs one procedure from an .hdev file. The file is loaded
 * twice: once as parsed XML (HdevContent), which lists the procedures and their parameters, and
 * once as an HDevProgram that can be run. Calls must go in order: InitHdevProgram, then
 * InitHProcedure, which picks the procedure by SelectedProcdureName, then SyncProcdureInputOutput,
 * which matches the four config lists to that procedure's parameters and adds or removes the
 * atom's output items to match. DoDeserialize reads the lists and then runs the first two steps
 * itself, and DoSerialize writes the lists back.
 */
using HalconDotNet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.HalconTools.Models
{
    /// <summary>
    /// Load problems never throw out of this class; they go into the status and message properties
    /// below.
    /// </summary>
    public class AtomHalconEngineExcutorSetting: AtomInputSettingBase
    {
        /// <summary>
        /// hdev工程
        /// </summary>
        public HalconDotNet.HDevProgram HProgram { get; set; }
        /// <summary>
        /// 调用过程
        /// </summary>
        public HDevProcedure HProcedure { get; set; }

        /// <summary>
        /// hdev内容
        /// </summary>
        public HdevContent MyHdevContent { get; set; }

        /// <summary>
        /// 调用过程的描述
        /// </summary>
        public HProcdureContent SelectedProcdureContent { get; set; }

        /// <summary>
        /// The owning atom, used as the log owner and as the target when output items are added or
        /// removed.
        /// </summary>
        public IAtom atom { get; set; }

        /// <summary>
        /// hdev文件是否载入成功
        /// </summary>
        public bool hdevFileLoadStatus { get; set; }
        /// <summary>
        /// Empty after a successful load, otherwise the reason for the failure.
        /// </summary>
        public string hdevFileLoadMessage { get; set; }

        /// <summary>
        /// hproduce是否载入成功
        /// </summary>
        public bool hProcdureLoadStatus { get; set; }
        /// <summary>
        /// Set only when a load fails; a successful InitHProcedure leaves the old text in place.
        /// </summary>
        public string hProcdureLoadMessage { get; set; }


        #region properties
        /// <summary>
        /// Either an absolute path or a path relative to the service folder; HdevFileFullPath
        /// resolves it.
        /// </summary>
        public string HdevFileName { get; set; }

        /// <summary>
        /// hdev的完整路径
        /// </summary>
        public string HdevFileFullPath
        {
            get
            {
                if (HdevFileName == null)
                {
                    return null;
                }
                else
                {
                    // Any name containing ":" counts as absolute, e.g. "D:\a.hdev" is returned as
                    // is, while "a.hdev" is joined to ZalnovioFolder.
                    if (HdevFileName.Contains(":"))
                    {
                        return HdevFileName;
                    }
                    else
                    {
                        var basePath = ServiceManager.Instance?.GetService<IZalnovioService>()?.ZalnovioFolder;
                        return System.IO.Path.Combine(basePath, HdevFileName);
                    }
                }
            }
        }
     

     
        public bool EnableDebugMode { get; set; }

        public string SelectedProcdureName { get; set; }

        /// <summary>
        /// The object lists hold iconic parameters and the tuple lists hold control parameters;
        /// inputs are matched by Name and outputs by ProcedureOutputName.
        /// </summary>
        public List<RefInputItem> InputObjectItemConfigs { get; set; }
        public List<RefInputItem> InputTupleItemConfigs { get; set; }
        public List<ProcedureOutputItem> OutputObjectItemConfigs { get; set; }
        public List<ProcedureOutputItem> OutputTupleItemConfigs { get; set; }
        #endregion

        /// <summary>
        /// The lists start empty so that DoDeserialize and SyncProcdureInputOutput can add to them
        /// straight away.
        /// </summary>
        public AtomHalconEngineExcutorSetting(IAtom atom)
        {
            InputObjectItemConfigs = new List<RefInputItem>();
            InputTupleItemConfigs = new List<RefInputItem>();
            OutputObjectItemConfigs = new List<ProcedureOutputItem>();
            OutputTupleItemConfigs = new List<ProcedureOutputItem>();
            this.atom = atom;
        }
        /// <summary>
        /// Frees the HALCON handles and the parsed content, then sets the lists to null, so methods
        /// that use the lists cannot run after this.
        /// </summary>
        public void Dispose()
        {
            MyHdevContent?.Dispose();
            HProgram?.Dispose();
            HProcedure?.Dispose();

            InputObjectItemConfigs.Clear();
            InputTupleItemConfigs.Clear();
            OutputObjectItemConfigs.Clear();
            OutputTupleItemConfigs.Clear();
            InputObjectItemConfigs = null;
            InputTupleItemConfigs = null;
            OutputObjectItemConfigs = null;
            OutputTupleItemConfigs = null;
        }

        public bool InitHdevProgram()
        {
            // File.Exists returns false for a null path, so an unset HdevFileName takes the
            // not-found branch.
            if (System.IO.File.Exists(HdevFileFullPath))
            {
                try
                {
                    // The earlier instances are released before they are replaced, so calling this
                    // again reloads cleanly.
                    MyHdevContent?.Dispose();
                    MyHdevContent = new HdevContent();
                    // Parsed first to get the procedure list; if either this or the HDevProgram
                    // constructor throws, the status becomes false and the error is logged with
                    // its code.
                    MyHdevContent.LoadFromXmlFile(HdevFileFullPath);
                    HProgram?.Dispose();
                    HProgram = new HDevProgram(HdevFileFullPath);

                    hdevFileLoadStatus = true;
                    hdevFileLoadMessage = string.Empty;
                    return true;
                }
                catch (Exception ex)
                {
                    hdevFileLoadMessage = "读取hdev文件失败," + ex.Message;
                    hdevFileLoadStatus = false;
                    RunningLog.WriteError(VPModule.Model, GetType().Name, atom.Owner, "0x0043002A", ex.ToString());
                    return false;
                }
            }
            else
            {
                // Message is the translated not-found text followed by the full path.
                hdevFileLoadMessage = $"{TranslateHelper.Translate("Atom.Procedure.FileNotExist", true, false)}{HdevFileFullPath}";
                hdevFileLoadStatus = false;
                RunningLog.WriteError(VPModule.Model, GetType().Name, atom.Owner, "0x0043002B", HdevFileFullPath);
                return false;
            }
        }

        /// <summary>
        /// 侦查当前工程和过程是否存在
        /// </summary>
        /// <returns></returns>
        public bool InitHProcedure()
        {
            
            // Needs MyHdevContent and HProgram from a successful InitHdevProgram; "main" is never
            // in ProcdureContents, so it can't be selected here.
            if (MyHdevContent.ProcdureContents.Any(x => x.ProcdureName == SelectedProcdureName))
            {
                SelectedProcdureContent = MyHdevContent.ProcdureContents.FirstOrDefault(x=>x.ProcdureName== SelectedProcdureName);
                HProcedure?.Dispose();
                // The procedure is built from the program loaded above, so HProgram must match
                // MyHdevContent.
                HProcedure = new HDevProcedure(HProgram, SelectedProcdureName);
                hProcdureLoadStatus = true;
                return true;
            }
            else
            {
                hProcdureLoadStatus = false;
                hProcdureLoadMessage = $"ProcedureNotExist: {SelectedProcdureName}, If you delete procdure or changed procdure's name, please selected procdure manualy";
                return false;
            }
        }

        /// <summary>
        /// Each section adds a config for every parameter that lacks one, then gathers stale
        /// configs into a separate list before removing them, because removing from a list while
        /// iterating it throws. Example: inputs {Image, Region} and configs {Image, Old} give
        /// configs {Image, Region}, and Old's reference is removed.
        /// </summary>
        public void SyncProcdureInputOutput()
        {
            #region 同步输入Object参数
            foreach (var io in SelectedProcdureContent.InputObject)
            {
                if (!InputObjectItemConfigs.Any(x => x.Name == io.Key))
                {
                    // New input configs are typed object whatever the parameter.
                    var configItem = CreateRefInputItem(io.Key,typeof(object));
                    InputObjectItemConfigs.Add(configItem);
                }
            }

            List<RefInputItem> willremoveCollection = new List<RefInputItem>();
            foreach (var io in InputObjectItemConfigs)
            {
                if (!SelectedProcdureContent.InputObject.ContainsKey(io.Name))
                {
                    willremoveCollection.Add(io);
                }
            }
            foreach (var io in willremoveCollection)
            {
                // The item's reference is released before its config is dropped.
                RemoveReference(io.Item);
                InputObjectItemConfigs.Remove(io);
            }
            #endregion

            #region 同步输入Control参数
            foreach (var ic in SelectedProcdureContent.InputControl)
            {
                if (!InputTupleItemConfigs.Any(x => x.Name == ic.Key))
                {
                    var configItem = CreateRefInputItem(ic.Key,typeof(object));
                    InputTupleItemConfigs.Add(configItem);
                }
            }
            willremoveCollection = new List<RefInputItem>();
            foreach (var item in InputTupleItemConfigs)
            {
                if (!SelectedProcdureContent.InputControl.ContainsKey(item.Name))
                {
                    willremoveCollection.Add(item);
                }
            }
            foreach (var item in willremoveCollection)
            {
                RemoveReference(item.Item);
                InputTupleItemConfigs.Remove(item);
            }
            #endregion

            #region 同步输出Object参数
            foreach (var oo in SelectedProcdureContent.OuputObject)
            {
                if (!OutputObjectItemConfigs.Any(x => x.ProcedureOutputName == oo.Key))
                {
                    // Each new iconic output is typed HObject and mirrored as an atom output item
                    // of the same name.
                    var configItem = new ProcedureOutputItem( oo.Key) { DataType = typeof(HObject),Value = null };
                    OutputObjectItemConfigs.Add(configItem);
                    atom.AddOutputItem(configItem.ProcedureOutputName,false,configItem.DataType,null,false);
                }
            }
            List<ProcedureOutputItem> willRemoveCollection = new List<ProcedureOutputItem>();
            foreach (var oo in OutputObjectItemConfigs)
            {
                if (!SelectedProcdureContent.OuputObject.ContainsKey(oo.ProcedureOutputName))
                {
                    willRemoveCollection.Add(oo);
                }
            }
            foreach (var oo in willRemoveCollection)
            {
                OutputObjectItemConfigs.Remove(oo);

                // The atom output is found by name and removed by Id, so atom outputs stay in step
                // with this list.
                var outputItem = atom.OutputItems.GetItemByName(oo.ProcedureOutputName);
                atom.RemoveOutputItem(outputItem.Id);
            }
            #endregion

            #region 同步输出Control参数
            foreach (var oc in SelectedProcdureContent.OutputControl)
            {
                if (!OutputTupleItemConfigs.Any(x => x.ProcedureOutputName == oc.Key))
                {
                    // Control outputs get the same treatment typed HTuple.
                    var configItem = new ProcedureOutputItem(oc.Key) { DataType = typeof(HTuple), Value = null };
                    OutputTupleItemConfigs.Add(configItem);
                    atom.AddOutputItem(configItem.ProcedureOutputName, false, configItem.DataType, null, false);
                }
            }
            willRemoveCollection = new List<ProcedureOutputItem>();
            foreach (var item in OutputTupleItemConfigs)
            {
                if (!SelectedProcdureContent.OutputControl.ContainsKey(item.ProcedureOutputName))
                {
                    willRemoveCollection.Add(item);
                }
            }
            foreach (var item in willRemoveCollection)
            {
                OutputTupleItemConfigs.Remove(item);

                var outputItem = atom.OutputItems.GetItemByName(item.ProcedureOutputName);
                atom.RemoveOutputItem(outputItem.Id);
            }
            #endregion

        }


        protected override void DoDeserialize(XElement ele)
        {
            // If HdevFileName is missing, the HdvpFileName attribute is used.
            this.HdevFileName = XmlHelper.GetAttributeValue<string>(ele, "HdevFileName");
            if (this.HdevFileName == null)
            {
                this.HdevFileName = XmlHelper.GetAttributeValue<string>(ele, "HdvpFileName");
            }
            this.SelectedProcdureName = ele.Attribute("SelectedProcdureName")?.Value;

            // These four children are the ones DoSerialize writes.
            var item_io = ele.Element("io_item");
            var item_ic = ele.Element("ic_item");
            var item_oo = ele.Element("oo_item");
            var item_oc = ele.Element("oc_item");

            //读取input object config
            foreach (var item in item_io.Elements())
            {
                // Uses the XElement overload of CreateRefInputItem, which rebuilds a saved item.
                RefInputItem inputItem = CreateRefInputItem(item);
                InputObjectItemConfigs.Add(inputItem);
            }

            //读取input tuple config
            foreach (var item in item_ic.Elements())
            {
                RefInputItem inputItem = CreateRefInputItem(item);
                InputTupleItemConfigs.Add(inputItem);
            }

            //读取输出的io config
            foreach (var item in item_oo.Elements())
            {
                // The constructor reads the saved name, source and type.
                var outputItem = new ProcedureOutputItem(item);
                OutputObjectItemConfigs.Add(outputItem);
            }
            //读取输出的ic config
            foreach (var item in item_oc.Elements())
            {
                var outputItem = new ProcedureOutputItem(item);
                OutputTupleItemConfigs.Add(outputItem);
            }

            //初始化Hdev工程和过程
            if (this.InitHdevProgram())
            {
                // Runs only when the program loaded; a failure is kept in the status fields and
                // does not stop deserialization.
                this.InitHProcedure();
            }
        }

        protected override XElement DoSerialize()
        {
            // The layout must match what DoDeserialize reads: two attributes and four child lists.
            XElement rootEle = new XElement("Setting");

            //io item config
            XElement io_item = new XElement("io_item");
            foreach (var item in InputObjectItemConfigs)
            {
                io_item.Add(item.Serialize());
            }

            //ic item config
            XElement ic_item = new XElement("ic_item");
            foreach (var item in InputTupleItemConfigs)
            {
                ic_item.Add(item.Serialize());
            }

            //oo item config
            XElement oo_item = new XElement("oo_item");
            foreach (var item in OutputObjectItemConfigs)
            {
                oo_item.Add(item.Serialize());
            }

            //oc item config
            XElement oc_item = new XElement("oc_item");
            foreach (var item in OutputTupleItemConfigs)
            {
                oc_item.Add(item.Serialize());
            }

            // The name is stored as given, so a relative path stays relative to the service
            // folder.
            rootEle.SetAttributeValue("HdevFileName", HdevFileName);
            rootEle.SetAttributeValue("SelectedProcdureName", SelectedProcdureName);

            rootEle.Add(io_item);
            rootEle.Add(ic_item);
            rootEle.Add(oo_item);
            rootEle.Add(oc_item);

            return rootEle;
        }
    }
}
