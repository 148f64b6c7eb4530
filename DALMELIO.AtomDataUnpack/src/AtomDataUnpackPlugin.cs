/*
 * Plugs the data unpack atom into the host. Initialize registers a creator for it with the atom
 * factory and binds its setting view model and data template key. It then adds this assembly's
 * XAML resources to the theme manager under the plugin name. IsInitialized is set only once all of
 * these steps have run.
 */
using System;
using System.Collections.Generic;

using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Windows.Infrastructure;


namespace DALMELIO.AtomDataUnpack
{
    /// <summary>
    /// 插件接口
    /// </summary>
    public class AtomDataUnpackPlugin : IPlugin
    {
        #region 私有字段

        private const string Name = "AtomDataUnpack";

        #endregion

        #region Properties
        public bool IsInitialized { get; private set; }

        #endregion

        #region Methods

        public int GetVersion()
        {
            // Reports plugin version 1.
            return 1;
        }

        public void Initialize()
        {
            //注册原子
            var af = ServiceManager.Instance.GetService<IAtomFactoryManager>();
            // The creator ignores its argument and returns a fresh atom each time the key is
            // resolved.
            af.RegisterCreator("ExternalPlugin.AtomDataUnpack", s => new AtomDataUnpack());

            //注册配置界面
            af.AtomSettingVMCreatorFactory.RegisterViewModelCreator(typeof(AtomDataUnpack),
                                                                    atom => new AtomDataUnpackSettingViewModel(atom),
                                                                    atom => "Atom.Setting.DataUnpackView.DataTemplate");
            //导入样式
            //导入主题资源
            var themeManager = ServiceManager.Instance.GetService<IThemeManager>();
            List<Uri> uris = new List<Uri>();
            // The pack URI addresses Resources/Specific.xaml inside this plugin's own assembly.
            uris.Add(new Uri($@"pack://application:,,,/DALMELIO.AtomDataUnpack;component/Resources/Specific.xaml", UriKind.RelativeOrAbsolute));
            themeManager.AddPluginResources(Name, uris);
            IsInitialized = true;
        }


        public void Uinitialize()
        {
        }


        /// <summary>
        /// Registers the type, its array type and List of that type, each under the string key
        /// produced by TypeService.TypeToString.
        /// </summary>
        private void RegisterType(Type type)
        {
            var ts = ServiceManager.Instance.GetService<ITypeService>();

            ts.RegisterType(TypeService.TypeToString(type), type);
            var at = type.MakeArrayType();
            ts.RegisterType(TypeService.TypeToString(at), at);
            var lt = typeof(List<>).MakeGenericType(type);
            ts.RegisterType(TypeService.TypeToString(lt), lt);
        }
        #endregion
    }

}
