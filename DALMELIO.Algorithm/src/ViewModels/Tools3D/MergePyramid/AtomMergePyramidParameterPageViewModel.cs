/*
 * Parameter page for the merge-pyramid atom: three double editors for the X, Y and Z resolution
 * and an enum choice for the output type, each reading and writing the setting fetched from the
 * parent on every access. The editors are built in InitializeSettingItems, which the constructor
 * calls after setting the description and page type. Choosing a different output type updates the
 * setting and then tells the atom through SetOutputType.
 */
using DALMELIO.Algorithm.Models.Tools3D.MergePyramid;
using DALMELIO.Presentation.ViewModels.Property;
using System;

namespace DALMELIO.Algorithm.ViewModels.Tools3D.MergePyramid
{
    public class AtomMergePyramidParameterPageViewModel : AtomAlgoSettingPageViewModel
    {
        public AtomMergePyramidParameterPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            VMType = AlgoPageViewModelType.AlgoSetting;

            this.InitializeSettingItems();
        }

        public override string DataTemplateKey => "AtomAlgo.MergePyramid.ParameterPage.DataTemplate";

        /// <summary>
        /// Resolved through Parent on every access, so it follows the parent's current setting; it
        /// is null if that setting is not an AtomMergePyramidSetting.
        /// </summary>
        public AtomMergePyramidSetting Setting => this.Parent.Setting as AtomMergePyramidSetting;

        public DoubleTextBoxHeaderViewModel ResolutionXVM { get; set; }

        public DoubleTextBoxHeaderViewModel ResolutionYVM { get; set; }

        public DoubleTextBoxHeaderViewModel ResolutionZVM { get; set; }

        public EnumSettableChoiceHeaderViewModel OutputTypeVM { get; set; }

        protected override void InitializeSettingItems()
        {
            // Base items are initialized before this page adds its own editors.
            base.InitializeSettingItems();

            this.ResolutionXVM = new DoubleTextBoxHeaderViewModel("Atom.MergePyramid.ResolutionX",
                x =>
                {
                    this.Setting.ResolutionX = x;
                },
                () => this.Setting.ResolutionX)
            { MinValue = 0, NumberOfDigits = 4, Increasement = 0.01 };
            
            this.ResolutionYVM = new DoubleTextBoxHeaderViewModel("Atom.MergePyramid.ResolutionY",
                x =>
                {
                    this.Setting.ResolutionY = x;
                },
                () => this.Setting.ResolutionY)
            { MinValue = 0, NumberOfDigits = 4, Increasement = 0.01 };
            
            this.ResolutionZVM = new DoubleTextBoxHeaderViewModel("Atom.MergePyramid.ResolutionZ",
                x =>
                {
                    this.Setting.ResolutionZ = x;
                },
                () => this.Setting.ResolutionZ)
            { MinValue = 0, NumberOfDigits = 4, Increasement = 0.01 };

            OutputTypeVM = new EnumSettableChoiceHeaderViewModel("Atom.MergePyramid.OutputType",
                typeof(MergePyramidOutputType),
                x =>
                {
                    // The comparison keeps a re-selection of the same value from calling
                    // SetOutputType again.
                    if(Setting.OutputType != (MergePyramidOutputType)x)
                    {
                        Setting.OutputType = (MergePyramidOutputType)x;
                        (Parent.Atom as AtomMergePyramid).SetOutputType(Setting.OutputType);
                    }
                },
                () => Setting.OutputType);

        }

        protected override void OnClean()
        {
            // Base cleanup runs first, then each editor is cleaned.
            base.OnClean();
            ResolutionXVM?.Clean();
            ResolutionYVM?.Clean();
            ResolutionZVM?.Clean();
            OutputTypeVM?.Clean();
        }
    }
}
