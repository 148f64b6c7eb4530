/*
 * Registers the PowerLine tool with the host. Initialize takes the atom factory manager from
 * ServiceManager and registers a creator that builds an AtomPowerLine under
 * "Algorithm2D_VPFixture.PowerLine", plus a settings view-model creator for that type. It then
 * adds the plugin's XAML resources under the name VPPowerLine.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.PowerLine.Models;
using DALMELIO.PowerLine.ViewModels;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.PowerLine
{
    public class PowerLinePlugin : IPlugin
    {
        /// <summary>
        /// 算法工具设置界面控件
        /// </summary>
        public static Dictionary<Type, string> AlgSettingControlTemplateDict = new Dictionary<Type, string>();

        public bool IsInitialized { get; private set; } = false;

        public int GetVersion()
        {
            return 1;
        }

        /// <summary>
        /// 初始化，向Specific插件里添加算法项
        /// </summary>
        public void Initialize()
        {
            // Both creator registrations go through this one manager instance.
            var factoryManager = ServiceManager.Instance.GetService<IAtomFactoryManager>();

            #region 注册创建器
            //向原子工厂添加原子创建方法
            factoryManager.RegisterCreator("Algorithm2D_VPFixture.PowerLine", (s) => { return new AtomPowerLine(); });
            // The cast uses as, so an atom that is not an AtomPowerLine reaches the view model
            // constructor as null.
            factoryManager.AtomSettingVMCreatorFactory.RegisterViewModelCreator(typeof(AtomPowerLine), (atom) => { return new AtomPowerLineSettingViewModel(atom as AtomPowerLine); });

            // The pack URI only resolves while the assembly name stays DALMELIO.PowerLine and
            // Specific.xaml stays under Resources.
            ServiceManager.Instance.GetService<IThemeManager>().AddPluginResources("VPPowerLine", new List<Uri> { new Uri("pack://application:,,,/DALMELIO.PowerLine;component/Resources/Specific.xaml", UriKind.RelativeOrAbsolute) });

            #endregion

        }

        public void Uinitialize()
        {
        }
    }
}
