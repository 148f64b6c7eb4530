/*
 * Holds display data for one tooltip row describing an input or output link between the selected
 * atom and another atom. The constructor turns the link's direction, operator and status flags
 * into arrow and operator text, plus foreground and border brushes for a view to bind to. Text
 * defaults to WhiteSmoke and borders to transparent when no flag is set.
 */
using System.Windows.Media;

namespace DALMELIO.AlgorithmCntr.ViewModels.Supports
{
    public class AlgoDispItemInputOutputLineToolTipListItem
    {
        public SolidColorBrush SourceForgeGround { get; set; } = new SolidColorBrush(Colors.WhiteSmoke);
        public SolidColorBrush TargetForgeGround { get; set; } = new SolidColorBrush(Colors.WhiteSmoke);
        public SolidColorBrush SourceBorderBrush { get; set; } = new SolidColorBrush(Colors.Transparent);
        public SolidColorBrush TargetBorderBrush { get; set; } = new SolidColorBrush(Colors.Transparent);
        public AlgoDispItemInputOutputLineToolTipListItem(InputOutputItemMode mode, string selectedAtomName, string atomInfo
                                                      , bool isOutputAtomLost, bool palingToVal, bool tailingToVal, bool tailingToOut, InputOutputOperators inputOutputOperators)
        {
            SourceData = selectedAtomName;
            TargetData = atomInfo;
            // Inputs show a left arrow; any other mode shows a right arrow.
            if (mode == InputOutputItemMode.IsInput)
            {
                this.ModeStr = " ← ";
            }
            else
            {
                this.ModeStr = " → ";
            }

            // Only assignment uses " = " and shows the mode arrow. Any other operator shows a
            // right arrow as its operator text and hides the mode text.
            if(inputOutputOperators == InputOutputOperators.Assign)
            {
                OpreatorStr = " = ";
                ShowModeStr = true;
            }
            else
            {
                OpreatorStr = " → ";
                ShowModeStr = false;
            }

            // A lost output atom turns the source text orange-red, palingToVal does the same to
            // the target, and the tailing flags add light-gray borders.
            if (isOutputAtomLost)
            {
                SourceForgeGround = new SolidColorBrush(Colors.OrangeRed);
            }

            if (palingToVal)
            {
                TargetForgeGround = new SolidColorBrush(Colors.OrangeRed);
            }

            if (tailingToVal)
            {
                SourceBorderBrush = new SolidColorBrush(Colors.LightGray);
            }

            if (tailingToOut)
            {
                TargetBorderBrush = new SolidColorBrush(Colors.LightGray);
            }
        }

        public string SourceData { get; set; }
        public string TargetData { get; set; }
        public string ModeStr { get; set; }
        public bool ShowModeStr { get; set; }

        public string OpreatorStr { get; set; }

    }
}
