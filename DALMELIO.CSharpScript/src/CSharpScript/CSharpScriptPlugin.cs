/*
 * Sets up the C# script atom plug-in. Initialize loads the static code template and the completion
 * assembly list from files under the root path; each file path comes from a resource setting, with
 * a default relative path. It then registers the plug-in's theme resources, a creator for
 * "Utility.C#Script" atoms and a settings view-model creator with a data template key. GetVersion
 * returns the constant 1, and Uinitialize does nothing.
 */
using System.Collections.Generic;
using System.IO;
using DALMELIO.CSharpScript.Models.Atoms;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.CSharpScript
{
    /// <summary>
    /// CSharpを実行するAtomのプラグイン
    /// </summary>
    public class CSharpScriptPlugin : IPlugin
    {
        /// <summary>
        /// CS(CSharu) Scriptのプラグイン名
        /// </summary>
        private const string Name = "CSharpScript";

        /// <summary>
        /// CS(CSharu) Scriptのバージョン
        /// </summary>
        private const int Version = 1;

        /// <summary>
        /// 初期化済みかどうか
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Plug-inのバージンを得る
        /// </summary>
        /// <returns>Plug-inのバージン情報</returns>
        public int GetVersion()
        {
            // This is the constant 1, not a value read from the assembly.
            return Version;
        }

        /// <summary>
        /// Plug-in毎に初期化を実行する
        /// </summary>
        public void Initialize()
        {
            // コードテンプレートをロード
            CSharpScriptTemplate.LoadCSScriptTemplate(Path.Combine(ServiceManager.RootPath, ResourceManager.GetValue<string>("Path", "CSScriptTemplateFile", "../etc/Plugins/CSScript/CSScriptTemplate.xml")));

            //Completion用のアセンブリの登録
            VPCompletionsAssemblies.LoadCompletionAssemblyies(Path.Combine(ServiceManager.RootPath, ResourceManager.GetValue<string>("Path", "CSScriptCompletionFile", "../etc/Plugins/CSScript/CSScriptCompletion.xml")));

            // テーマサポートサービスをお願いします
            var themeManager = ServiceManager.Instance.GetService<IThemeManager>();

            // Pluginの初期化が実行された後、PluginのテーマリソースをThemeManagerに登録します。
            themeManager.AddPluginResources(Name, new List<System.Uri>()
            {
                new System.Uri("pack://application:,,,/DALMELIO.CSharpScript;component/Resources/Specific.xaml", System.UriKind.RelativeOrAbsolute)
            });
            // Both the atom creator and the settings view-model creator below are registered on
            // this one factory manager instance.
            var atomFactoryManager = ServiceManager.Instance.GetService<IAtomFactoryManager>();
            //独自のAtomを作成して追加します
            atomFactoryManager.RegisterCreator("Utility.C#Script", (s) =>
            {
                // Each call to the creator builds a new atom, so atoms never share an instance,
                // and the lambda's argument s is ignored.
                var atom = new AtomCSharpScript();
                return atom;
            });

            // 設定画面のDataTemplateを登録
            atomFactoryManager.AtomSettingVMCreatorFactory.RegisterViewModelCreator(typeof(AtomCSharpScript),
                (atom) => new ViewModels.AtomSettingCSharpScriptViewModel(atom),
                (atom) => "DALMELIO.CSharpScript.DataTemplate");

            // This is set only after every registration above succeeds, so it stays false if any
            // earlier step throws.
            IsInitialized = true;
        }

        /// <summary>
        /// Plug-inの処理を終了する
        /// </summary>
        public void Uinitialize()
        {

        }
    }
}
