/*
 * Holds shared runtime state and launches external helper programs. RealTimeInteropService is a
 * settable bag of references to the current atom, HMI tool and many UI objects, typed as object so
 * any view layer can park and fetch them; two write-only properties only forward values to
 * callback delegates. ServiceToolServiceImpl starts an executable or a cmd.exe command hidden and
 * does not wait for it. Its ThirdToolsProviderImpl reads the tool list once, when it is
 * constructed, from ToolConfig.xml in the service tool folder, keeping only entries whose
 * executable exists, so later edits to that file are not seen by the same instance.
 */
namespace DALMELIO.Services.Specific
{
    using DALMELIO.Core;
    using DALMELIO.Models.Base;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.HMI;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Core.Serialization;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    public class EmptyPlaceholder
    {
        public EmptyPlaceholder()
        {
        }
    }

    /// <summary>
    /// Every member is an auto-property or a forwarder with no validation, so whatever a caller
    /// stores is handed back unchanged to any later reader of the same instance.
    /// </summary>
    public class RealTimeInteropService : IRealTimeInteropService
    {
        public IAtom Atom
        {
            get;
            set;
        }

        public IHMITool HMITool
        {
            get;
            set;
        }

        public bool AtomLogicOperationDeleting { get; set; }

        public bool IsResponsePopupWindow { get; set; }

        /// <summary>
        /// Clears only Atom and HMITool; the object-typed view and window references,
        /// CopyedTempItems and the callbacks keep their values, so a new reference that must be
        /// dropped on release has to be cleared here too.
        /// </summary>
        public void Release()
        {
            this.Atom = null;
            this.HMITool = null;
        }

        public object RecipeViewModel
        {
            get;
            set;
        }
        public object CustomPreviewViewModel
        {
            get;
            set;
        }

        public object CogPreviewViewModel
        {
            get;
            set;
        }

        public object CogPreviewControl
        {
            get;
            set;
        }

        public object FindResultsViewModel
        {
            get;
            set;
        }

        public object ViewExplorerViewModel
        {
            get;
            set;
        }

        public object RenameWindowViewModel
        {
            get;
            set;
        }

        public object DeviceViewModel
        {
            get;
            set;
        }

        public object StartPageViewModel
        {
            get;
            set;
        }

        public object HMILogViewViewModel
        {
            get;
            set;
        }

        public object GuideCalculationViewModel
        {
            get;
            set;
        }

        public object CheckerboardEditor
        {
            get;
            set;
        }

        public object ToolBlockEditor
        {
            get;
            set;
        }

        public object CalibrationResultDataEditWindowViewModel
        {
            get;
            set;
        }

        public object CalibrationResultToolDataCompensationEditWindowViewModel
        {
            get;
            set;
        }

        public object CalibrationCommandFormatWindowViewModel
        {
            get;
            set;
        }
        public object CalibrationCommandStatusWindowViewModel
        {
            get;
            set;
        }
        public object CalibrationNPointDetailWindowViewModel
        { 
            get; 
            set;
        }

        /// <summary>
        /// Tuple of an object, a flag and a string, stored as given; until assigned it is (null,
        /// false, null).
        /// </summary>
        public (object, bool, string) CalibResultData
        {
            get;
            set;
        }
        public object StatisticTableSettingViewModel
        {
            get;
            set;
        }


        /// <summary>
        /// Null until some caller assigns a dictionary; nothing in this class creates one.
        /// </summary>
        public IDictionary<KeyValuePair<IDisplayCell, XElement>, ToolInfo> CopyedTempItems { get; set; }

        #region HMI

        public Action<object> CurrentHMIToolViewModelChanged { get; set; }

        /// <summary>
        /// Write-only: the value is not stored, only passed to CurrentHMIToolViewModelChanged at
        /// the moment of assignment, so a callback set later never sees earlier values, and with no
        /// callback the value is simply lost.
        /// </summary>
        public object CurrentHMIToolViewModel
        {
            set
            {
                this.CurrentHMIToolViewModelChanged?.Invoke(value);
            }
        }

        public Action<object> HMISettingViewModelTypeChanged { get; set; }

        /// <summary>
        /// Same pattern as CurrentHMIToolViewModel: the value goes to
        /// HMISettingViewModelTypeChanged and is otherwise discarded.
        /// </summary>
        public object HMISettingViewModelType
        {
            set
            {
                this.HMISettingViewModelTypeChanged?.Invoke(value);
            }
        }
        #endregion

        public object ConnectorSignalChoiceViewModel { get; set; }
        public object ObjectViewerTarget
        {
            get;
            set;
        }
        public string ModuleExportPath { get; set; }
        public string ModuleImportPath { get; set; }
        public object ConnectorEditPinROIWindow { get; set; }
        public object ConnectorUpdateParameterToOtherPinsWindow { get; set; }
        public object ConnectorBlobConfigWindow { get; set; }
        public object ConnectorToolBlockConfigWindow { get; set; }
        public object ConnectorPMAlignConfigWindow { get; set; }

        public object ConnectorSearchMaxConfigWindow { get; set; }

        public object ConnectorDataViewModel { get; set; }

        public IAtomToolBlock PreviewToolBlock { get; set; }

        public object VPRecordViewModel { get; set; }

        public object AlertOverviewCtr { get; set; }

        public object PMAlignEditModelWindow { get; set; }

        public object BlobExEditMaskWindow { get; set; }

        public object EditModuleWindowViewModel { get; set; }

        public object EditImageParameterWindowViewModel { get; set; }

        public object DeviationAnalysisDataViewModel { get; set; }

        public object ELClassifyTrainingWindow { get; set; }

        public object ELClassifyModelSelectWindow { get; set; }

        public object GuideAnalysisHistoryDataViewModel { get; set; }

        public object HalconPreviewViewModel { get; set; }

        public object HalconPreviewControl { get; set; }

        public object DLSetPinPMAlign { get; set; }

        public object SelectCogGraphicControl { get; set; }

        public object AdvancedRecordItemViewModel { get; set; }

        public object ColorMapEditorWindow { get; set; }
    }

    /// <summary>
    /// Both Execute overloads and RunCmd use the same hidden, no-shell launch settings; each call
    /// starts a new process and returns at once without waiting for it or reading its exit code.
    /// </summary>
    public class ServiceToolServiceImpl : IServiceToolService
    {
        public IThirdToolsProvider ThirdToolsProvider
        {
            get;
        }

        public ServiceToolServiceImpl()
        {
            // The tool list is read here, so constructing this service reads the config file
            // synchronously.
            this.ThirdToolsProvider = new ThirdToolsProviderImpl();
        }

        public void Execute(ServiceToolInfo serviceToolInfo)
        {
            // A null serviceToolInfo throws NullReferenceException before any process starts.
            InnerExeFilePath(serviceToolInfo.ExeFilePath, serviceToolInfo.Arguments);
        }

        public void Execute(string exeFilePath, string args)
        {
            InnerExeFilePath(exeFilePath, args);
        }

        public void RunCmd(string cmd)
        {
            InnerRunCmd(cmd);
        }

        #region Private Method

        /// <summary>
        /// With UseShellExecute false, the "runas" verb does not cause an elevation prompt, so the
        /// process runs with the caller's rights. Empty or null args send no arguments at all.
        /// </summary>
        private void InnerExeFilePath(string exeFilePath, string args)
        {
            // Process.Start throws, for example Win32Exception, when the file cannot be started;
            // nothing here catches it, so the error reaches the caller of Execute.
            ProcessStartInfo p = new ProcessStartInfo();
            p.UseShellExecute = false;//必须禁用操作系统外壳程序启动进程
            p.Verb = "runas";
            p.WindowStyle = ProcessWindowStyle.Hidden;//后台运行                
            p.CreateNoWindow = true;
            p.FileName = exeFilePath;
            // Example: args "-x" sets Arguments to "-x"; null or "" leaves Arguments at its
            // default empty string.
            if (!string.IsNullOrEmpty(args))
            {
                p.Arguments = args;
            }
            Process.Start(p);
        }
        private void InnerRunCmd(string cmd)
        {
            // cmd.exe with /c runs the given command line and then exits; the text is appended as
            // is, so cmd parses its quotes and operators. Example: "dir" becomes "/c dir".
            Process.Start(new ProcessStartInfo()
            {
                UseShellExecute = false,//必须禁用操作系统外壳程序启动进程
                FileName = "cmd.exe",
                Verb = "runas",
                Arguments = "/c " + cmd,
                WindowStyle = ProcessWindowStyle.Hidden,//后台运行   
                CreateNoWindow = true
            });
        }

        #endregion
    }

    internal class ThirdToolsProviderImpl : IThirdToolsProvider
    {
        private readonly string _serviceToolFolder;
        private readonly string _serviceToolConfigFilePath;
        private readonly List<ServiceToolInfo> _tools = new List<ServiceToolInfo>();

        public ThirdToolsProviderImpl()
        {
            // Falls back to "../ServiceTool", which after combining with the root path names a
            // folder beside the root folder.
            string serviceToolFolder = ResourceManager.GetValue<string>("Path", "ServiceToolFolder", "../ServiceTool");
            _serviceToolFolder = Path.Combine(ServiceManager.RootPath, serviceToolFolder);
            _serviceToolConfigFilePath = Path.Combine(_serviceToolFolder, "ToolConfig.xml");

            // LoadTools returns an empty list when the config file is missing, so _tools may be
            // empty but is never null.
            _tools.AddRange(LoadTools());
        }

        public List<ServiceToolInfo> GetTools()
        {
            // Returns a new list on each call, so callers can add or remove entries without
            // touching _tools; the ServiceToolInfo objects are shared.
            return _tools.ToList();
        }

        private IList<ServiceToolInfo> LoadTools()
        {
            List<ServiceToolInfo> result = new List<ServiceToolInfo>();
            if (System.IO.VPFile.Exists(_serviceToolConfigFilePath))
            {
                XElement root = System.IO.VPXDocument.LoadXDocument(_serviceToolConfigFilePath).Root;
                // Only direct children of the root named ThirdTool are read; any other element is
                // ignored.
                foreach (var element in root.Elements(XName.Get("ThirdTool")))
                {
                    // 校验Exe名称
                    string exeName = element.GetAttributeValue("Exe", string.Empty);
                    // A missing Exe attribute gives the empty string, so exePath is the folder
                    // itself; File.Exists is false for a directory and the entry is skipped.
                    // Example: Exe="a.exe" checks a.exe directly inside the service tool folder.
                    string exePath = Path.Combine(_serviceToolFolder, exeName);
                    if (File.Exists(exePath))
                    {
                        // Name, Description and Arguments stay null when absent; a null Arguments
                        // is launched the same as an empty one.
                        ServiceToolInfo tool = new ServiceToolInfo
                        {
                            Name = element.GetAttributeValue<string>("Name", null),
                            Description = element.GetAttributeValue<string>("Description", null),
                            ExeFilePath = exePath,
                            Arguments = element.GetAttributeValue<string>("Arguments", null),
                        };
                        result.Add(tool);
                    }
                }
            }

            return result;
        }
    }
}
