/*
 * Result page for colour-extract settings. It sets only its description key and keeps the base
 * data template, adding no behaviour of its own.
 */
using System;
using DALMELIO.Algorithm.Models.Color;
using DALMELIO.Algorithm.ViewModels;

namespace DALMELIO.Algorithm.ViewModels.Color.ColorExtract
{    
    internal class AtomColorExtractResultPageViewModel : AtomAlgoSettingPageViewModel
    {
        public AtomColorExtractResultPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            this.Description = "Atom.Algorithm2D.ResultData";
        }
        public override String DataTemplateKey => base.DataTemplateKey;
    }
}
