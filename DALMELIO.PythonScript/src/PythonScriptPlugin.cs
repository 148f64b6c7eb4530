/*
 * Registers the Python script node with the host during Initialize: a creator for the
 * "Utility.PythonScript" key, a settings view-model factory with its data template key, and the
 * plugin's XAML resource dictionary under the plugin name.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
namespace DALMELIO.PythonScript
{
    public class PythonScriptPlugin : IPlugin
    {
        const string Name = "PythonScript";

        public bool IsInitialized { get; private set; } = false;
        public int GetVersion()
        {
            return 1;
        }
        /// <summary>
        /// 初始化插件
        /// </summary>
        public void Initialize()
        {
            // Services come from the ServiceManager singleton, so Initialize can only run once the
            // factory and theme services have been registered.
            var f = ServiceManager.Instance.GetService<IAtomFactoryManager>();
            //注册节点的创建方法
            f.RegisterCreator("Utility.PythonScript", s => new PythonScript());
            //注册节点设置界面的实例化方法
            f.AtomSettingVMCreatorFactory.RegisterViewModelCreator(typeof(PythonScript), atom => new PythonScriptViewModel(atom), atom => "Atom.Editor.PythonScript.DataTemplate");
        
            //注册插件资源
            var l = new List<Uri>() { new Uri("pack://application:,,,/DALMELIO.PythonScript;component/Resources/Specific.xaml", UriKind.RelativeOrAbsolute) };
            ServiceManager.Instance.GetService<IThemeManager>().AddPluginResources(Name, l);

            // Set only after every registration succeeds; an exception in any of them leaves the
            // plugin reported as uninitialized.
            IsInitialized = true;
        }

        public void Uinitialize()
        {

        }
    }
}
