/*
 * Registers the four-sides center atom with the host when Initialize runs. A creator keyed by a
 * string name builds a new AtomFourSidesSeekCenter, and a settings view-model creator wraps such
 * an atom in its settings view model. A XAML resource file is then added to the theme manager. The
 * version is fixed at 1, and Uinitialize does nothing.
 */
using System;
using DALMELIO.Algorithm.FourSidesSeekCenter.Models;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.FourSidesSeekCenter
{
    public class FourSidesSeekCenterPlugin : IPlugin
    {
        public bool IsInitialized
        {
            get;
            private set;
        }

        public int GetVersion()
        {
            return 1;
        }

        public void Initialize()
        {
            // The factory manager is cast to IValueFactory<string, IAtom> to reach
            // RegisterCreator; the creator ignores its string argument and returns a fresh atom on
            // each call.
            var atomFactoryManager = ServiceManager.Instance.GetService<IAtomFactoryManager>();
            ((IValueFactory<string, IAtom>)atomFactoryManager).RegisterCreator("ExternalPlugin.FourSidesSeekCenter", s => new AtomFourSidesSeekCenter());
            // Keyed by the atom's runtime type; the atom is cast with as before it is handed to
            // the view model.
            atomFactoryManager.AtomSettingVMCreatorFactory.RegisterViewModelCreator(typeof(AtomFourSidesSeekCenter), atom => new ViewModels.AtomFourSidesSeekCenterSettingViewModel((object)atom as AtomFourSidesSeekCenter), null);
            var themeManager = ServiceManager.Instance.GetService<IThemeManager>();
            // The key names this plugin's resource set, and the pack URI resolves Specific.xaml
            // inside this assembly.
            themeManager.AddPluginResources("AlgorithmFourSidesSeekCenterPlugin", new System.Collections.Generic.List<Uri>
            {
                new Uri("pack://application:,,,/DALMELIO.Algorithm.FourSidesSeekCenter;component/Resources/Specific.xaml", UriKind.RelativeOrAbsolute)
            });
        }

        /// <summary>
        /// Empty, so nothing registered in Initialize is undone here.
        /// </summary>
        public void Uinitialize()
        {
        }
    }
}
