/*
 * Wires the Halcon tools into the host when Initialize runs. It registers the Halcon services,
 * theme resources, atom and HMI factories with their setting view models and data template keys,
 * the Halcon preview, and the HTuple and HObject type names. It then makes sure HALCONROOT is set
 * for the process and seeds the Halcon license and procedures folders from copies beside the
 * application.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.HalconTools.Models;
using DALMELIO.HalconTools.Models.Base;
using DALMELIO.HalconTools.Models.HMI.Record;
using DALMELIO.HalconTools.ViewModels;
using DALMELIO.HalconTools.ViewModels.HalconEngineExcutor;
using DALMELIO.HalconTools.ViewModels.HalconRecordCreator;
using DALMELIO.HalconTools.ViewModels.HMI.Record;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Preview;

namespace DALMELIO.HalconTools
{
    using System.IO;
    using HalconDotNet;
    using DALMELIO.HalconTools.Models.Base;
    using DALMELIO.HalconTools.UserControls;
    using DALMELIO.HalconTools.ViewModels;
    using DALMELIO.HalconTools.ViewModels.HalconRecordCreator;
    using DALMELIO.Models.Base.Specific.HMI;
    using DALMELIO.Presentation.ViewModels.AtomSetting;
    using DALMELIO.Windows.Infrastructure;

    internal class HalconToolsPlugin : IPlugin
    {
        public HDevEngine MyEngine { get; set; }

        public bool IsInitialized { get; private set; }

        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {
            ServiceManager.Instance.RegisterService(typeof(IHalconService), new HalconService());
            ServiceManager.Instance.RegisterService(typeof(IHalconRecordControlService), new HalconRecordControlService());

            // This and the lookups below expect the host to already provide these services. Their
            // results are used without null checks.
            ServiceManager.Instance.GetService<IThemeManager>().AddPluginResources("VPHalconPlugin", new List<Uri>()
            {
                new Uri("pack://application:,,,/DALMELIO.HalconTools;component/Resources/Specific.xaml",
                UriKind.RelativeOrAbsolute),
            });

            IAtomFactoryManager atomFactoryManager = ServiceManager.Instance.GetService<IAtomFactoryManager>();

            // Creators are keyed by string. Each lambda ignores its argument and builds a fresh
            // atom on every call.
            atomFactoryManager.RegisterCreator("Halcon.HalconEngine",
                (s) => { return new AtomHalconEngineExcutor(); });
            atomFactoryManager.RegisterCreator("Halcon.HalconRecordCreator",
                (s) => { return new AtomHalconRecordCreator(); });

            IAtomSettingViewModelCreatorFactory atomSettingVMCreatorFactory
                = atomFactoryManager.AtomSettingVMCreatorFactory;

            // Setting view models are keyed by atom type, so the settings window for an
            // AtomHalconEngineExcutor gets the engine view model with its Runtime preview.
            atomSettingVMCreatorFactory.RegisterViewModelCreator(
                typeof(AtomHalconEngineExcutor),
                (IAtom atom) =>
                {
                    return new AtomHalconEngineExcutorSettingViewModel(atom);
                });

            atomSettingVMCreatorFactory.RegisterViewModelCreator(
                typeof(AtomHalconRecordCreator),
                (IAtom atom) =>
                {
                    return new AtomHalconRecordCreatorSettingViewModel(atom);
                });

            IHMIFactoryManager hmiFactoryManager = ServiceManager.Instance.GetService<IHMIFactoryManager>();

            hmiFactoryManager.RegisterCreator("Result.HalconRecordDisplay",
                  (s) => { return new HMIHalconRecord(); });

            // Besides the view model, two data template keys are registered: one for the display
            // and one for its setting view. Both are returned whatever tool is passed in.
            hmiFactoryManager.HMIVMCreatorFactory.RegisterViewModelCreator(
              typeof(HMIHalconRecord), 
              (IHMITool hMITool) => new HMIHalconRecordViewModel(hMITool),
              (IHMITool hMITool) => { return "HMI.Halcon.HalconRecordDisplay.DataTemplate"; },
              (IHMITool hMITool) => { return "HMI.Halcon.HalconRecordSetting.DataTemplate"; });

            IPreviewService previewService = ServiceManager.Instance.GetService<IPreviewService>();
            previewService.RegisterViewModelCreator(
                PreviewType.Halcon,
                t => new HalconPreviewViewModel(),
                t => "Preview.Halcon.DataTemplate");

            ITypeService typeService = ServiceManager.Instance.GetService<ITypeService>();
            typeService.RegisterType(@"HTuple", typeof(HalconDotNet.HTuple));
            typeService.RegisterType(@"HObject", typeof(HalconDotNet.HObject));

            // When HALCONROOT is missing, a fixed default install path is used and written back
            // for this process only. The two-argument SetEnvironmentVariable does not touch
            // machine or user settings.
            var _halconRootPath = Environment.GetEnvironmentVariable("HALCONROOT");
            if (_halconRootPath == null)
            {
                _halconRootPath = @"C:\Program Files\MVTec\HALCON-24.11-Progress-Steady";
                Environment.SetEnvironmentVariable("HALCONROOT" , _halconRootPath);
            }

            string destinationLicenseFolder = _halconRootPath + @"\license\";

            // RootPath is joined by plain concatenation, so it has to end with a separator for
            // this to name the license folder beneath it.
            string sourceFolder = ServiceManager.RootPath + @"license\";

            string destinationProcedureFolder;
            string sourceProcedureFolder;
            // Seeding happens only when the destination folder does not exist yet. An existing
            // folder, even an empty one, is left untouched. A fresh one gets every top-level file
            // of the source, overwriting by name, but no subfolders.
            if (!Directory.Exists(destinationLicenseFolder))
            {
                Directory.CreateDirectory(destinationLicenseFolder);
                if (Directory.Exists(sourceFolder))
                {
                    string[] files = Directory.GetFiles(sourceFolder);
                    foreach (var file in files)
                    {
                        File.Copy(file, destinationLicenseFolder + Path.GetFileName(file), true);
                    }
                }
            }

            destinationProcedureFolder = _halconRootPath + @"\procedures\";

            sourceProcedureFolder = ServiceManager.RootPath + @"procedures\";

            // Procedures are copied one level deep: each direct subfolder of the source is
            // recreated with its own files. Files sitting directly in the source folder, and
            // anything nested deeper, are skipped. As with licenses, nothing is copied once the
            // destination folder exists.
            if (!Directory.Exists(destinationProcedureFolder))
            {
                Directory.CreateDirectory(destinationProcedureFolder);
                if (Directory.Exists(sourceProcedureFolder))
                {
                    string[] folders = Directory.GetDirectories(sourceProcedureFolder);
                    foreach (var folder in folders)
                    {
                        var _info = new DirectoryInfo(folder);
                        var folderTarget = destinationProcedureFolder + _info.Name + @"\";
                        Directory.CreateDirectory(folderTarget);
                        var files = Directory.GetFiles(folder);
                        foreach (var file in files)
                        {
                            File.Copy(file, folderTarget + Path.GetFileName(file), true);
                        }
                    }
                }
            }

            // Set last, so an exception anywhere above leaves the plugin reported as not
            // initialized, even though earlier registrations remain.
            this.IsInitialized = true;
        }

        public void Uinitialize()
        {
        }
    }
}
