/*
 * Wraps an HDisplayTextRefItem so it can be edited. Three reference controls cover the text
 * content, column and row references. Style properties write straight through to the model. Every
 * style setter shown raises its own change notification and one for DescriptionContent, so the
 * summary shown in the UI stays current. OnClean cleans all three reference controls after the
 * base cleanup.
 */
using DALMELIO.HalconTools.Models;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.HMI.Tools;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Variable;
using DALMELIO.Models.Base;
namespace DALMELIO.HalconTools.ViewModels.HalconRecordCreator
{
    public class HDisplayTextRefItemViewMode : ViewModel
    {
        public readonly HDisplayTextRefItem MyTextItem;

        public AtomRefItemControlViewModel RefTextContentViewModel { get; set; }

        public AtomRefItemControlViewModel RefColViewModel { get; set; }
        public AtomRefItemControlViewModel RefRowViewModel { get; set; }
        /// <summary>
        /// Unlike the style properties below, this setter raises no change notification and is not
        /// part of DescriptionContent.
        /// </summary>
        public string CoordSystem { get => MyTextItem.CoordSystem; set => MyTextItem.CoordSystem = value; }
        public string Color
        {
            get => MyTextItem.Color;
            set
            {

                // Each setter writes the value unconditionally, with no equality check, so both
                // notifications fire even when the value is unchanged.
                MyTextItem.Color = value;
                RaisePropertyChanged(nameof(Color));
                RaisePropertyChanged(nameof(DescriptionContent));
            }
        }
        public string FontFamily
        {
            get => MyTextItem.FontFamily;
            set
            {
                MyTextItem.FontFamily = value;
                RaisePropertyChanged(nameof(FontFamily));
                RaisePropertyChanged(nameof(DescriptionContent));
            }
        }

        public int FontSize
        {
            get => MyTextItem.FontSize;
            set
            {
                MyTextItem.FontSize = value;
                RaisePropertyChanged(nameof(FontSize));
                RaisePropertyChanged(nameof(DescriptionContent));
            }
        }

        public string FontStyle
        {
            get => MyTextItem.FontStyle;
            set
            {
                MyTextItem.FontStyle = value;
                RaisePropertyChanged(nameof(FontStyle));
                RaisePropertyChanged(nameof(DescriptionContent));
            }
        }

        public bool DispBox
        {
            get => MyTextItem.DispBox;
            set
            {
                MyTextItem.DispBox = value;
                RaisePropertyChanged(nameof(DispBox));
                RaisePropertyChanged(nameof(DescriptionContent));
            }
        }

        public string BoxColor
        {
            get => MyTextItem.BoxColor;
            set
            {
                MyTextItem.BoxColor = value;
                RaisePropertyChanged(nameof(BoxColor));
                RaisePropertyChanged(nameof(DescriptionContent));
            }
        }


        /// <summary>
        /// Computed on every read from the six style properties. Example: Color "red", FontFamily
        /// "Arial", FontSize 12, FontStyle "bold", DispBox true, BoxColor "white" gives "red,
        /// Arial, 12, bold, Box:True, white".
        /// </summary>
        public string DescriptionContent => $"{Color}, {FontFamily}, {FontSize}, {FontStyle}, Box:{DispBox}, {BoxColor}";




        public HDisplayTextRefItemViewMode(HDisplayTextRefItem textItem, IAtom atom, IAtomInputSetting settig)
        {
            MyTextItem = textItem;
            // Each control edits its reference object on MyTextItem in place, so references picked
            // in the UI are stored on the wrapped model.
            RefTextContentViewModel = new AtomRefItemControlViewModel(atom, settig, MyTextItem.RefTextContent, null) { Description = "Atom.Algorithm2D.ImageSource" };
            RefColViewModel = new AtomRefItemControlViewModel(atom, settig, MyTextItem.RefCol, null) { Description = "Atom.Algorithm2D.ImageSource" };
            RefRowViewModel = new AtomRefItemControlViewModel(atom, settig, MyTextItem.RefRow, null) { Description = "Atom.Algorithm2D.ImageSource" };
        }


        protected override void OnClean()
        {
            base.OnClean();
            // All three reference controls built in the constructor are cleaned here.
            RefTextContentViewModel.Clean();
            RefColViewModel.Clean();
            RefRowViewModel.Clean();
        }

    }
}
