/*
 * Manages the solution lifecycle: template catalogs, opening, closing, and creating working copies
 * of template, sample, blank and glue wizard projects. Template catalogs come from XML config
 * files in the system template folder, the custom project folder and the glue wizard folder.
 * Reload rebuilds them, and PostInitialize calls Reload. Template, sample and glue projects are
 * copied into a temp folder on the system drive before loading, and blank projects are also
 * created there. Open closes the current solution, takes a file mutex lock on the new file and
 * loads it on a background task behind a wizard screen. The lock, the temp-project flag and the
 * blank project folder are shared between Open, OpenBlankProject and Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Parameters;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.GlueWizard;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Models.Base.Specific.SolutionManager;
using DALMELIO.Services.SystemServices;

namespace DALMELIO.Services.Specific.SolutionManager
{
    /// <summary>
    /// Represents service that manages ZALNOVIO.
    /// </summary>
    public class SolutionManagerService : ISolutionManagerService, IPostInitialize
    {
        /// <summary>
        /// These config paths are all fixed in the constructor. The template folder holds the
        /// system TemplateConfig.xml and the GlueWizard subfolder. The custom folder holds
        /// ProjectTemplateConfig.xml, which AddTemplate writes.
        /// </summary>
        private readonly string _templateProjFolder = string.Empty;
        private readonly string _templateConfigFilePath = string.Empty;
        private readonly string _glueWizardTemplateFolder = string.Empty;
        private readonly string _glueWizardTemplateConfigFilePath = string.Empty;
        private readonly string _customProjTemplateFolder = string.Empty;
        private readonly string _customProjTemplateConfigFilePath = string.Empty;

        /// <summary>
        /// Gets list of system templates
        /// </summary>
        public IList<TemplateInfo> Templates { get; }

        /// <summary>
        /// Gets the solution history.
        /// </summary>
        public ISolutionHistory SolutionHistory { get; }

        /// <summary>
        /// Temp Solution Folder.
        /// </summary>
        public string TempSolutionFolder { get; private set; }

        /// <summary>
        /// Solution sample Provider..
        /// </summary>
        public ISolutionSampleProvider SolutionSampleProvider { get; }

        /// <summary>
        /// Folder of the last blank project created by OpenBlankProject. Close deletes it
        /// recursively while _isTempProject is set.
        /// </summary>
        private string _blankProjectPolder = string.Empty;
        // for Blank and Template project, do not save data
        private bool _isTempProject;
        public string BlankProjectPolder { get { return _blankProjectPolder; } }

        /// <summary>
        /// Lock on the solution file passed to the latest Open that got past the existence check.
        /// Close(true, ...) releases it.
        /// </summary>
        private FileMutexLocker _locker;

        /// <summary>
        /// Filled only by LoadGlueWizardTemplates. It stays null until Reload or PostInitialize
        /// runs, so PreOpenGlueWizardTemplateProject depends on that having happened first.
        /// </summary>
        private IList<GlueTemplateInfo> _glueWizardTemplates;

        /// <summary>
        /// Initializes a new instance of the <see cref="SolutionManagerService"/> class.
        /// </summary>
        public SolutionManagerService()
        {
            Templates = new List<TemplateInfo>();
            SolutionHistory = new SolutionHistoryImpl();
            SolutionSampleProvider = new SolutionSampleProviderImpl();
            // The folder name is read from the "Path" resource section, defaulting to
            // "../TemplateProj". It is combined with RootPath without normalizing, so the ".." is
            // resolved by the file system when the path is used.
            string templateProjFolderName = ResourceManager.GetValue<string>(
                "Path", "TemplateProjectFolder", @"../TemplateProj");
            _templateProjFolder = Path.Combine(ServiceManager.RootPath, templateProjFolderName);
            _templateConfigFilePath = Path.Combine(_templateProjFolder, @"TemplateConfig.xml");
            _glueWizardTemplateFolder = Path.Combine(_templateProjFolder, @"GlueWizard");
            _glueWizardTemplateConfigFilePath = Path.Combine(_glueWizardTemplateFolder, @"TemplateConfig.xml");

            _customProjTemplateFolder = ServiceManager.CustomProjectPath;
            _customProjTemplateConfigFilePath = Path.Combine(_customProjTemplateFolder, "ProjectTemplateConfig.xml");
            // The temp folder is placed on the system drive, so "C:" plus the default gives
            // "C:\DorleLia\My Solutions\Temp".
            string systemDrive = Environment.ExpandEnvironmentVariables(@"%systemdrive%") + "//";
            var tempSolutionFolderPath = ResourceManager.GetValue<string>("Path",
                "TempSolutionFolder", @"DorleLia/My Solutions/Temp/");
            // GetFullPath turns the mix of "//" and "/" separators into one absolute path.
            TempSolutionFolder = Path.GetFullPath(systemDrive + tempSolutionFolderPath);
        }

        /// <summary>
        /// Reload
        /// </summary>
        public void Reload()
        {
            // Rebuilds Templates and the glue wizard list from their config files on disk.
            LoadTemplates();
        }

        /// <summary>
        /// Registers a project as an Item in the custom config file, under the Customized template
        /// and a Group named after info.Description. The file is created with an empty Templates
        /// root if it is missing. The first matching template and group are reused, but a new Item
        /// is always appended, so calling this twice for the same project adds it twice. The file
        /// is then saved and every catalog reloaded. Returns true on every path that does not
        /// throw.
        /// </summary>
        public bool AddTemplate(ProjectInfo info)
        {
            if (!VPFile.Exists(_customProjTemplateConfigFilePath))
            {
                var root = new System.Xml.Linq.XElement("Templates");
                XmlHelper.SaveToDiskDirectly(root, _customProjTemplateConfigFilePath);
            }
            var doc = VPXDocument.LoadXDocument(_customProjTemplateConfigFilePath);
            System.Xml.Linq.XElement templateElement = null;
            foreach (var element in doc.Root.Elements("Template"))
            {
                // A Template element without a Type attribute reads as CustomizedProject. That
                // does not equal Customized, so such an element is not reused here.
                var type = XmlHelper.GetAttributeValue<TemplateType>(element, "Type", TemplateType.CustomizedProject);
                if (type == TemplateType.Customized)
                {
                    templateElement = element;
                    break;
                }
            }

            // When no Customized template exists, one is created with Name and Description both
            // set to the enum text. LoadTemplatesFromXml then resolves it to the folder
            // "<CustomProjectPath>\Customized".
            if (templateElement == null)
            {
                templateElement = new System.Xml.Linq.XElement("Template");
                templateElement.SetAttributeValue("Name", TemplateType.Customized.ToString());
                templateElement.SetAttributeValue("Description", TemplateType.Customized.ToString());
                templateElement.SetAttributeValue("Type", TemplateType.Customized);
                doc.Root.Add(templateElement);
            }

            System.Xml.Linq.XElement groupElement = null;
            foreach (var element in templateElement.Elements("Group"))
            {
                if (XmlHelper.GetAttributeValue<string>(element, "Name", string.Empty) == info.Description)
                {
                    groupElement = element;
                    break;
                }
            }

            if (groupElement == null)
            {
                groupElement = new System.Xml.Linq.XElement("Group");
                groupElement.SetAttributeValue("Name", info.Description);
                groupElement.SetAttributeValue("Description", info.Description);
                templateElement.Add(groupElement);
            }

            // Only Name and Description are written. For the project to be listed after the
            // reload, its folder must be "<CustomProjectPath>\Customized\<Description>\<Name>",
            // because LoadProjectInfo drops items whose folder is missing.
            var itemElement = new System.Xml.Linq.XElement("Item");
            itemElement.SetAttributeValue("Name", info.Name);
            itemElement.SetAttributeValue("Description", info.Name);
            groupElement.Add(itemElement);

            XmlHelper.SaveToDiskDirectly(doc.Root, _customProjTemplateConfigFilePath);
            LoadTemplates();
            return true;
        }

        /// <summary>
        /// Templates is cleared first and then filled with system templates followed by custom
        /// templates. Glue wizard templates go only into the private list.
        /// </summary>
        private void LoadTemplates()
        {
            Templates.Clear();
            LoadSystemTemplates();
            LoadCustomTemplates();
            LoadGlueWizardTemplates();
        }

        private void LoadSystemTemplates()
        {
            // A missing system config leaves no system templates, and no error is raised.
            if (!VPFile.Exists(_templateConfigFilePath))
            {
                return;
            }

            var doc = VPXDocument.LoadXDocument(_templateConfigFilePath);
            LoadTemplatesFromXml(doc, _templateProjFolder);
        }

        private void LoadCustomTemplates()
        {
            // A missing custom config is normal until AddTemplate first creates it.
            if (!VPFile.Exists(_customProjTemplateConfigFilePath))
            {
                return;
            }

            var doc = VPXDocument.LoadXDocument(_customProjTemplateConfigFilePath);
            LoadTemplatesFromXml(doc, _customProjTemplateFolder);
        }

        /// <summary>
        /// Each Template element's text names a subfolder of the GlueWizard folder. Its attributes
        /// give the hardware configuration that PreOpenGlueWizardTemplateProject matches through
        /// GlueTemplateInfo.Compare.
        /// </summary>
        private void LoadGlueWizardTemplates()
        {
            _glueWizardTemplates = new List<GlueTemplateInfo>();

            var doc = VPXDocument.LoadXDocument(_glueWizardTemplateConfigFilePath);
            foreach (var el in doc.Root.Elements("Template"))
            {
                // Any numeric attribute that is missing reads as 0.
                var template = new GlueTemplateInfo
                {
                    CameraCount = XmlHelper.GetAttributeValue<int>(el, "CameraCount", 0),
                    LightControl = XmlHelper.GetAttributeValue<int>(el, "LightControl", 0),
                    NeedleCount = XmlHelper.GetAttributeValue<int>(el, "NeedleCount", 0),
                    MechanismType = XmlHelper.GetAttributeValue<int>(el, "MechanismType", 0),
                    MotionMode = XmlHelper.GetAttributeValue<int>(el, "MotionMode", 0),
                };
                template.Name = el.Value;
                template.FolderPath = Path.Combine(_glueWizardTemplateFolder, el.Value);

                var imgDir = new DirectoryInfo(template.FolderPath);
                // Extensions are compared case-sensitively, so ".PNG" is not picked up. Both
                // .zalnovio and .vpsx fill the same property, so if the folder holds several such
                // files, the one enumerated last is kept. The same rule applies to several .png
                // files.
                foreach (var file in imgDir.GetFiles())
                {
                    if (file.Extension.Equals(".zalnovio") || file.Extension.Equals(".vpsx"))
                    {
                        template.ZalnovioFilePath = file.FullName;
                    }
                    else if (file.Extension.Equals(".png"))
                    {
                        template.ImagePath = file.FullName;
                    }
                }

                _glueWizardTemplates.Add(template);
            }
        }

        /// <summary>
        /// Each Template element with a non-empty Name becomes one TemplateInfo in Templates. Its
        /// groups are looked up under "&lt;folder&gt;\&lt;Name&gt;". Groups that resolve to null
        /// are dropped, but the template is still added even if it ends up with no groups.
        /// </summary>
        private void LoadTemplatesFromXml(System.Xml.Linq.XDocument doc, string folder)
        {
            foreach (var element in doc.Root.Elements("Template"))
            {
                var type = XmlHelper.GetAttributeValue<TemplateType>(element, "Type", TemplateType.CustomizedProject);
                var name = XmlHelper.GetAttributeValue<string>(element, "Name", string.Empty);
                var description = XmlHelper.GetAttributeValue<string>(element, "Description", string.Empty);
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                // For example, folder "...\TemplateProj" and name "Vision" give
                // "...\TemplateProj\Vision", which is the parent folder for this template's
                // groups.
                var templateDir = Path.Combine(folder, name);
                if (!Directory.Exists(folder))
                {
                    continue;
                }

                var info = new TemplateInfo()
                {
                    Type = type,
                    Name = name,
                    Description = description
                };

                foreach (var groupElement in element.Elements("Group"))
                {
                    var projectGroupInfo = LoadProjectGroup(templateDir, groupElement);
                    if (projectGroupInfo != null)
                    {
                        info.ProjectGroups.Add(projectGroupInfo);
                    }
                }

                Templates.Add(info);
            }
        }

        /// <summary>
        /// Returns null when the group has no Name or its folder "&lt;folder&gt;\&lt;Name&gt;" does
        /// not exist, so callers skip it. Items inside the group are loaded the same way and are
        /// dropped individually when they cannot be resolved.
        /// </summary>
        internal static ProjectGroupInfo LoadProjectGroup(string folder, System.Xml.Linq.XElement element)
        {
            var name = XmlHelper.GetAttributeValue<string>(element, "Name", string.Empty);
            var description = XmlHelper.GetAttributeValue<string>(element, "Description", string.Empty);
            var iconEnum = XmlHelper.GetAttributeValue<IconEnum>(element, "Icon", IconEnum.None);

            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            var groupDir = Path.Combine(folder, name);
            if (!Directory.Exists(groupDir))
            {
                return null;
            }

            // Without an Icon attribute, the image path is "<groupDir>\<name>.png" and its
            // existence is not checked. Any other Icon value takes the Normal-state icon from
            // IconRepository.
            var info = new ProjectGroupInfo()
            {
                Name = name,
                Description = description,
                ImagePath = iconEnum == IconEnum.None
                    ? Path.Combine(groupDir, name + ".png")
                    : IconRepository.GetIconPath(iconEnum, IconStateEnums.Normal),
                FolderPath = groupDir
            };

            foreach (var projectElement in element.Elements("Item"))
            {
                var projectInfo = LoadProjectInfo(groupDir, projectElement);
                if (projectInfo != null)
                {
                    info.Projects.Add(projectInfo);
                }
            }

            return info;
        }

        /// <summary>
        /// Builds a project entry from an Item element whose folder
        /// "&lt;projectGroupFolder&gt;\&lt;Name&gt;" exists. Otherwise it returns null. For
        /// example, group folder G and name "Dispense" give the folder G\Dispense, the image
        /// G\Dispense\Dispense.png and the file G\Dispense\Dispense.vpsx.
        /// </summary>
        internal static ProjectInfo LoadProjectInfo(string projectGroupFolder, System.Xml.Linq.XElement element)
        {
            var name = XmlHelper.GetAttributeValue<string>(element, "Name", string.Empty);
            var description = XmlHelper.GetAttributeValue<string>(element, "Description", string.Empty);

            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            var projectDir = Path.Combine(projectGroupFolder, name);
            if (!Directory.Exists(projectDir))
            {
                return null;
            }

            var info = new ProjectInfo()
            {
                Name = name,
                Description = description,
                ImagePath = Path.Combine(projectDir, name + ".png"),
                FolderPath = projectDir,
                ZalnovioFilePath = Path.Combine(projectDir, name + ".vpsx")
            };
            // .vpsx is preferred, and .zalnovio is the fallback without checking that the .zalnovio file
            // exists.
            if (!File.Exists(info.ZalnovioFilePath))
            {
                info.ZalnovioFilePath = Path.Combine(projectDir, name + ".zalnovio");
            }

            return info;
        }

        /// <summary>
        /// Opens a new solution.
        /// </summary>
        public void OpenBlankProject()
        {
            // Closes the current solution without releasing the file lock.
            Close(false, false);
            string blankProjName = TranslateHelper.Translate(@"Template.Blank", true, false);

            if (!Directory.Exists(TempSolutionFolder))
            {
                Directory.CreateDirectory(TempSolutionFolder);
            }
            string[] dirs = Directory.GetDirectories(TempSolutionFolder);
            int baseDira = 0;
            foreach (var dir in dirs)
            {
                if (new DirectoryInfo(dir).Name.Contains(blankProjName))
                {
                    baseDira++;
                }
            }

            baseDira++;
            string btemp = blankProjName;
            blankProjName += baseDira.ToString();
            string jaa = Path.Combine(TempSolutionFolder, blankProjName);

            // The count can land on a name already taken, for example when the numbers have gaps,
            // so the loop keeps incrementing until the name is free.
            while (Directory.Exists(jaa))
            {
                baseDira++;
                blankProjName = btemp + baseDira.ToString();
                jaa = Path.Combine(TempSolutionFolder, blankProjName);
            }
            ServiceManager.Instance.GetService<IZalnovioService>().LoadBlank(jaa);
            CopyUserIcons(jaa);
            _blankProjectPolder = jaa;
            _isTempProject = true;
        }

        /// <summary>
        /// open project from Template or sample config file
        /// </summary>
        public bool OpenTemplateProject(ProjectInfo templateProjectInfo)
        {
            return InnerOpenTemplateAndSampleProj(templateProjectInfo);
        }
        public bool OpenSampleProject(ProjectInfo sampleProjectInfo)
        {
            return InnerOpenTemplateAndSampleProj(sampleProjectInfo);
        }

        /// <summary>
        /// Returns false when copying to the temp folder failed, which shows as an empty path.
        /// Otherwise it returns Open's result, which can be true while loading is still under way.
        /// User icons are copied next to the new file only when Open reports success.
        /// </summary>
        private bool InnerOpenTemplateAndSampleProj(ProjectInfo projectInfo)
        {
            var openResult = true;
            Close(false, false);
            var newZalnovioPath = InnerCopyProjectToTemp(projectInfo, projectInfo.Name);
            if (!string.IsNullOrEmpty(newZalnovioPath))
            {
                openResult = Open(newZalnovioPath);
                if (openResult)
                {
                    CopyUserIcons(Path.GetDirectoryName(newZalnovioPath));
                }
            }
            else
            {
                return false;
            }
            return openResult;
        }

        /// <summary>
        /// Copies the project folder into a free temp subfolder and renames its main file and png
        /// after that subfolder. For example, with name "Dispense" and existing "Dispense" and
        /// "Dispense1" folders, it tries "Dispense1" and then settles on "Dispense2". Any exception
        /// is logged and turns into an empty return, and a partly copied folder stays on disk.
        /// </summary>
        private string InnerCopyProjectToTemp(ProjectInfo projectInfo, string newProjName)
        {
            try
            {
                var tempParentFolder = TempSolutionFolder;
                var destFolderPath = Path.Combine(tempParentFolder, newProjName);
                int suffix = 1;
                while (Directory.Exists(destFolderPath))
                {
                    destFolderPath = Path.Combine(tempParentFolder, string.Format("{0}{1}", newProjName, suffix));
                    suffix++;
                }

                // The name is taken from the chosen folder so the renamed files match it, for
                // example "Dispense2.vpsx".
                newProjName = Path.GetFileName(destFolderPath);
                Directory.CreateDirectory(destFolderPath);
                CopyFolder(projectInfo.FolderPath, destFolderPath);
                var originZalnovioFileName = Path.GetFileName(projectInfo.ZalnovioFilePath);
                var originPngFileName = Path.GetFileName(projectInfo.ImagePath);
                var originZalnovioFile = Path.Combine(destFolderPath, originZalnovioFileName);
                // The copy is always saved as .vpsx, even when the template holds a .zalnovio file.
                var newZalnovioFile = Path.Combine(destFolderPath, newProjName + ".vpsx");
                // The paths are equal only when the source was already "<name>.vpsx" and no suffix
                // was added, so no rename is needed.
                if (originZalnovioFile != newZalnovioFile)
                {
                    if (File.Exists(newZalnovioFile))
                    {
                        File.Delete(newZalnovioFile);
                    }
                    File.Move(originZalnovioFile, newZalnovioFile);
                }

                var originPngFile = Path.Combine(destFolderPath, originPngFileName);
                var newPngFile = Path.Combine(destFolderPath, newProjName + ".png");
                // The png is optional; only the zalnovio file is required, and a missing zalnovio makes
                // File.Move throw, which ends in the empty-path return.
                if (originPngFile != newPngFile && File.Exists(originPngFile))
                {
                    if (File.Exists(newPngFile))
                    {
                        File.Delete(newPngFile);
                    }
                    File.Move(originPngFile, newPngFile);
                }
                return newZalnovioFile;
            }
            catch (Exception e)
            {
                Logger.WriteLineError($"InnerCopyProjectToTemp ex:{e}");
                return string.Empty;
            }
        }

        /// <summary>
        /// Copies files and subfolders recursively. FileInfo.CopyTo does not overwrite, so an
        /// existing file in the target throws. Callers pass a freshly created folder, and any
        /// exception reaches the caller's catch.
        /// </summary>
        private void CopyFolder(string srcFolder, string dstFolder)
        {
            var srcDir = new DirectoryInfo(srcFolder);
            var destDir = new DirectoryInfo(dstFolder);
            if (!destDir.Exists)
            {
                destDir.Create();
            }

            foreach (var file in srcDir.GetFiles())
            {
                var fileFullName = Path.Combine(dstFolder, file.Name);
                file.CopyTo(fileFullName);
            }

            foreach (var subDir in srcDir.GetDirectories())
            {
                string subDirFullName = Path.Combine(dstFolder, subDir.Name);
                CopyFolder(subDir.FullName, subDirFullName);
            }
        }

        /// <summary>
        /// close current solution.
        /// </summary>
        /// <param name="needReleaseLock"> need relase file lock or not </param>
        /// <param name="closeMainWindow"> need close main window or not </param>
        public void Close(bool needReleaseLock, bool closeMainWindow)
        {
            // The lock is released before the "not opened" check, so it is dropped even when no
            // solution is loaded.
            if (needReleaseLock)
            {
                _locker?.UnlockFile();
                Logger.ForceWriteLine("Zalnovio lock is released.");
            }
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();

            // ZALNOVIO is not opened.
            if (string.IsNullOrEmpty(zalnovioService.ZalnovioFolder))
            {
                return;
            }

            // When the main window is closing, the HMI, popup and MPA teardown is skipped, and so
            // are the real-time release and the blank folder deletion below.
            if (!closeMainWindow)
            {
                var hmiService = ServiceManager.Instance.GetService<IHMIService>();
                // MessageBox result is null, in order to avoid MessageBox display, here just close Hmi window instead of hmiService.ClearScreen
                hmiService.IsRuntime = false;
                hmiService.Close();
                //Close Popup Windows
                var popupService = ServiceManager.Instance.GetService<IWindowPopupService>();
                popupService.CloseAll();
                popupService.Clean();
                var mpaService = ServiceManager.Instance.GetService<IMPAService>();
                mpaService.Reset();
            }

            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            // The closing wizard is shown only when no wizard is already open, the main window
            // stays, and something is actually open; otherwise zalnovioService.Close runs synchronously
            // on the calling thread.
            if (!wizardManager.IsOpen && !closeMainWindow && zalnovioService.OpenningZalnovio.Count > 0)
            {
                // The wizard is started on the main dispatcher. Its callback runs the actual close
                // in a named task, and the wizard is closed in finally even if closing throws.
                ServiceManager.MainDispatcher.Invoke(
                    () =>
                    {
                        var message = TranslateHelper.Translate(@"ZalnovioService.Closing", true, false);
                        wizardManager.Startup("", message, () =>
                          {
                              // Close Zalnovio
                              ServiceManager.Instance.GetService<ITaskManager>()
                                      .StartNewTaskProxy("ClosingZALNOVIO", () =>
                                      {
                                          try
                                          {
                                              // closeMainWindow is always false in this branch,
                                              // because the condition above requires it.
                                              zalnovioService.Close(closeMainWindow);
                                          }
                                          finally
                                          {
                                              wizardManager.Close();
                                          }
                                      });
                          }, double.NaN, isCancelable: true);
                    });
            }
            else
            {
                zalnovioService.Close(closeMainWindow);
            }
            if (!closeMainWindow)
            {
                // Tell CortexRT to relase the real time resources.
                ServiceManager.Instance.GetService<IRealTimeInteropService>().Release();
            }
            // Delete BlankProj
            if (_isTempProject && !closeMainWindow && Directory.Exists(_blankProjectPolder))
            {
                // The whole blank project folder is deleted, including everything the session
                // saved into it.
                Directory.Delete(_blankProjectPolder, true);
            }
        }

        /// <summary>
        /// Open a solution by zalnovio file path.
        /// </summary>
        /// <param name="zalnovioFilePath"> path of .zalnovio file </param>
        /// <returns> true when opened successfully, otherwise false. </returns>
        public bool Open(string zalnovioFilePath)
        {
            // Opens a solution file. If the file is missing, it shows a message, closes on the UI
            // thread and returns false. Otherwise it closes the current solution, which releases
            // the previous lock, then locks the new file and loads it in a task started by the
            // Loading wizard. If the lock fails, it reports the reason and returns false. After
            // that, it trims old backup folders on a thread-pool task.
            var messageBox = ServiceManager.Instance.GetService<IMessageBoxService>();
            if (!VPFile.Exists(zalnovioFilePath))
            {
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    messageBox.ShowMessageBox("Tips", $@"ZALNOVIO {zalnovioFilePath} doesn't exist", MessageBoxButtonEnum.Ok, true);
                    Close(false, false);
                }
                );
                Logger.WriteLineError($@"ZALNOVIO {zalnovioFilePath} doesn't exist");
                return false;
            }

            var result = true;
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            //Close Zalnovio before opening new Zalnovio
            Close(true, false);

            // A new locker replaces the old one. The old lock was already released by Close(true,
            // false) above.
            this._locker = new FileMutexLocker(zalnovioFilePath);
            if (this._locker.TryLockFile(out var info))
            {
                var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
                if (wizardManager.IsOpen)
                {
                    wizardManager.Close();
                }
                wizardManager.Startup("Loading", TranslateHelper.Translate("ZalnovioService.Loading", true, false) ?? "", () =>
                {
                    // it will block mainDispatcher with UIControl operating, so start new task to avoid it.
                    ServiceManager.Instance.GetService<ITaskManager>()
                        .StartNewTaskProxy("Loading", () =>
                        {
                            try
                            {
                                // Closing again inside the task keeps the lock that was just
                                // taken, because needReleaseLock is false.
                                ServiceManager.MainDispatcher.Invoke(() => { Close(false, false); });

                                // Only when PreLoad succeeds is the solution loaded, added to
                                // SolutionHistory and written to the operation log. Otherwise the
                                // failure is recorded in result.
                                if (zalnovioService.PreLoad(zalnovioFilePath))
                                {
                                    zalnovioService.Load();
                                    SolutionHistory.Add(zalnovioFilePath);
                                    WriteUserOperationLog(TranslateHelper.Translate(@"Open", true, false), zalnovioFilePath);
                                }
                                else
                                {
                                    result = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                ServiceManager.MainDispatcher.Invoke(
                                   () =>
                                   {
                                       messageBox.ShowMessageBox(@"Tips", $@"Open '{zalnovioFilePath}' Failed.Ex:{ex}",
                                           MessageBoxButtonEnum.Ok, true);
                                       // On a load exception, the lock just taken is released and
                                       // the solution is closed.
                                       this.Close(true, false);
                                   });

                                result = false;
                                Logger.WriteLineError($@"Open ex:{ex}");
                            }
                            finally
                            {

                                wizardManager.Close();
                            }
                        });
                }, 0, isCancelable: false);
            }
            else
            {
                // The text returned by TryLockFile is passed to Translate and appended to the
                // quoted path in the error message.
                messageBox.ShowMessageBox(@"Error", @"'" + zalnovioFilePath + @"'" + TranslateHelper.Translate(info, true, false), default(MessageBoxButtonEnum), true);
                this.Close(true, false);
                return false;
            }

            // The load runs on a background task, so result can still be true here while loading
            // is under way; the path is added to OpenningZalnovio whenever the lock was taken and no
            // failure has yet been recorded.
            if (result)
            {
                zalnovioService.OpenningZalnovio.Add(zalnovioFilePath);
            }

            if (!string.IsNullOrEmpty(zalnovioService.ZalnovioFolder))
            {
                Task.Run(() =>
                {
                    var timeCounter = ServiceManager.Instance.GetService<ISystemSettingManager>();
                    // The keep count is stored as a float parameter, and the cast truncates it, so
                    // 3.9 keeps 3 folders.
                    var keepCounter = (int)timeCounter.Parameters.GetItem<FloatParameter>(@"BackUpKeepCount").Value;
                    var savePath = timeCounter.Parameters.GetItem<StringParameter>(@"BackUpSavePath").Value;
                    if (string.IsNullOrEmpty(savePath))
                    {
                        savePath = Path.Combine(zalnovioService.ZalnovioFolder, @"Backup");
                    }
                    else
                    {
                        // A relative BackUpSavePath is resolved against the solution folder, so
                        // "Bak" becomes "<ZalnovioFolder>\Bak"; an empty one defaults to
                        // "<ZalnovioFolder>\Backup".
                        if (!Path.IsPathRooted(savePath))
                        {
                            savePath = Path.Combine(zalnovioService.ZalnovioFolder, savePath);
                        }
                    }
                    if (VPDirectory.Exists(savePath))
                    {
                        try
                        {
                            var directory = new DirectoryInfo(savePath);
                            DirectoryInfo[] files = directory.GetDirectories();
                            var count = files.Length;
                            // Only subfolders are counted, and nothing happens while their number
                            // is at most the keep count. Sorting puts the newest first by
                            // LastWriteTime, so indices from keepCounter onward are the oldest.
                            // For example, with a keep count of 3 and 5 folders, indices 3 and 4
                            // are deleted.
                            if (count > keepCounter)
                            {
                                Array.Sort(files, (x, y) => y.LastWriteTime.CompareTo(x.LastWriteTime));

                                for (var i = keepCounter; i < count; i++)
                                {
                                    files[i].Delete(true);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // This runs inside Task.Run, so a failure is only logged and never
                            // reaches Open's caller.
                            Logger.WriteLineError($@"SoulutionManager clean backup zalnovio failed ex={ex.Message}.");
                        }
                    }
                });
            }
            return result;
        }

        public bool Open(ProjectInfo projectInfo)
        {
            // Opens the path that LoadProjectInfo resolved, which is .vpsx or the .zalnovio
            // fallback.
            return this.Open(projectInfo.ZalnovioFilePath);
        }

        /// <summary>
        /// Writes user operation log.
        /// </summary>
        /// <param name="mode"> The mode. </param>
        /// <param name="operationInfo"> The operation info. </param>
        private static void WriteUserOperationLog(string mode, string operationInfo)
        {
            // The entry is written under the "Zalnovio" category with the translated mode text.
            var loggerService = ServiceManager.Instance.GetService<ILoggerService>();
            loggerService.OperationLog.WriteOperationLog("Zalnovio", mode, operationInfo);
        }

        public string PreOpenGlueWizardTemplateProject(IGlueWizardConfig glueWizardConfig)
        {
            // FirstOrDefault can return null when no template matches the configuration, and
            // then an empty path is returned.
            var template = _glueWizardTemplates.FirstOrDefault(p => p.Compare(glueWizardConfig));
            if (template == null)
            {
                Logger.WriteLineError("PreOpenGlueWizardTemplateProject: no matching glue wizard template.");
                return string.Empty;
            }
            // The selected template is copied to the temp folder and the copy is preloaded. The
            // PreLoad result is not checked, and an empty path from a failed copy is passed on as
            // is. The template's source folder is returned, not the folder of the copy.
            var newZalnovioPath = InnerCopyProjectToTemp(template, template.Name);
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            zalnovioService.PreLoad(newZalnovioPath);
            return template.FolderPath;
        }

        /// <summary>
        /// Finishes the glue wizard flow by calling Load, so it depends on
        /// PreOpenGlueWizardTemplateProject having preloaded a file. It neither closes the current
        /// solution nor takes a file lock, and it does not add to SolutionHistory. Load errors are
        /// only logged.
        /// </summary>
        public void OpenGlueWizardTemplateProject()
        {
            // Start the load process in  a background thread.
            var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            wizardManager.Startup("Loading",
                TranslateHelper.Translate("ZalnovioService.Loading", true, false) ?? "", () =>
            {
                ServiceManager.Instance.GetService<ITaskManager>()
                    .StartNewTaskProxy("Loading", () =>
                    {
                        try
                        {
                            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
                            zalnovioService.Load();
                        }
                        catch (Exception ex)
                        {
                            Logger.WriteLineError($"OpenGlueWizardTemplateProject ex:{ex}");
                        }
                        finally
                        {
                            // close wizardmanager when load finishes or exception.
                            wizardManager.Close();
                        }
                    });
            },0, WizardButtonEnum.Cancel, false);
        }

        /// <summary>
        /// Copies the application's HMI user icon folder into the project, keeping the folder's
        /// name. For example, a setting of "Resources/UserIcons" copies into
        /// "&lt;projectFolder&gt;\UserIcons".
        /// </summary>
        private void CopyUserIcons(string projectFolder)
        {
            string hmiPath = Path.Combine(ServiceManager.RootPath, ResourceManager.AppSettings("Path", "HMIUserIconsFolder", string.Empty));
            string hmiFolderName = Path.GetFileName(hmiPath);
            string userIconsPath = Path.Combine(projectFolder, hmiFolderName);
            CopyDirectory(hmiPath, userIconsPath);
        }

        /// <summary>
        /// Copies files recursively without overwriting. Each recursion level has its own catch, so
        /// an existing file stops the rest of that level but not the levels above it. If the source
        /// is missing, the target folder has already been created before GetFiles throws and the
        /// error is logged.
        /// </summary>
        private void CopyDirectory(string sourceDir, string targetDir)
        {
            try
            {
                // Create target directory
                if (!Directory.Exists(targetDir))
                {
                    Directory.CreateDirectory(targetDir);
                }

                // Copy all files
                foreach (string file in Directory.GetFiles(sourceDir))
                {
                    string dest = Path.Combine(targetDir, Path.GetFileName(file));
                    System.IO.File.Copy(file, dest, false);
                }
                // Recursively copy subdirectories (if any)
                foreach (string subDir in Directory.GetDirectories(sourceDir))
                {
                    string destSubDir = Path.Combine(targetDir, Path.GetFileName(subDir));
                    CopyDirectory(subDir, destSubDir);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError($"Fail to copy Icons folder, ex:{ex}");
            }
        }

        /// <summary>
        /// Loads every template catalog first and then passes PostInitialize on to the sample
        /// provider, but only if that provider implements IPostInitialize.
        /// </summary>
        void IPostInitialize.PostInitialize()
        {
            Reload();
            (SolutionSampleProvider as IPostInitialize)?.PostInitialize();
        }

    }
}
