/*
 * Registers the save-image demo atom with the host when the plugin is initialized. It fetches the
 * atom factory manager from the service manager, adds a creator under a fixed key, and maps the
 * atom type to its settings view model and data template key.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.AtomSaveImageDemo
{
    /// <summary>
    /// 保存图片插件
    /// </summary>
    public class AtomSaveImageDemoPlugin : IPlugin
    {
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// 插件版本
        /// </summary>
        /// <returns></returns>
        public int GetVersion()
        {
            return 1;
        }

        /// <summary>
        /// 插件初始化
        /// </summary>
        public void Initialize()
        {
            var atomFactoryManager = ServiceManager.Instance.GetService<IAtomFactoryManager>();

            IAtomSettingViewModelCreatorFactory atomSettingViewModelCreatorFactory = atomFactoryManager.AtomSettingVMCreatorFactory;

            // The lambda ignores its argument, so each request under this key builds a fresh atom
            // instance.
            atomFactoryManager.RegisterCreator("ExternalPlugin.AtomSaveImageDemo", s => new AtomSaveImageDemo());

            atomSettingViewModelCreatorFactory.RegisterViewModelCreator(
                typeof(AtomSaveImageDemo),
                atom => new AtomSettingSaveImageDemoViewModel(atom),
                atom => "Atom.Setting.ImageAcq.SaveImage.DataTemplate");
            // This is reached only after both registrations return, so an exception from either
            // leaves the plugin reported as uninitialized.
            IsInitialized = true;
        }

        public void Uinitialize()
        {
        }
    }
}
