/*
 * Exposes a point-anchored label for binding, with text, alignment, back colour, font size and
 * font family. Each setter drops an unchanged value, writes the model, raises its own change and
 * sends a Pose Notify, so even a text or colour edit is reported as a pose change. FitToRect
 * refits the model and then re-announces only position and rotation.
 */
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    public class VPLabelViewModel : VPPointRViewModel
    {
        public VPLabelViewModel(VPLabel label) : base(label) { }

        /// <summary>
        /// Every property reads through this cast, so Geometry must be the VPLabel given to the
        /// constructor.
        /// </summary>
        public VPLabel Label => Geometry as VPLabel;

        public string Text
        {
            get => Label.Text;
            set
            {
                // String equality is ordinal, so "Abc" to "abc" counts as a change and triggers a
                // Notify.
                if (Label.Text == value)
                    return;

                Label.Text = value;
                RaisePropertyChanged(nameof(Text));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        public LabelAlignment Alignment
        {
            get => Label.Alignment;
            set
            {
                if (Label.Alignment == value)
                    return;

                Label.Alignment = value;
                RaisePropertyChanged(nameof(Alignment));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// The colour is held as a plain string and compared the same way, so two spellings of one
        /// colour count as different values.
        /// </summary>
        public string BackColor
        {
            get => Label.BackColor;
            set
            {
                if (Label.BackColor == value)
                    return;

                Label.BackColor = value;
                RaisePropertyChanged(nameof(BackColor));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        public double FontSize
        {
            get => Label.FontSize;
            set
            {
                if (Label.FontSize == value)
                    return;

                Label.FontSize = value;
                RaisePropertyChanged(nameof(FontSize));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        public string FontFamily
        {
            get => Label.FontFamily;
            set
            {
                if (Label.FontFamily == value)
                    return;

                Label.FontFamily = value;
                RaisePropertyChanged(nameof(FontFamily));
                Notify(VPGemoetryChangeMode.Pose);
            }
        }

        /// <summary>
        /// After the model refits itself, only X, Y and Rotation are re-announced to bindings.
        /// </summary>
        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            Label.FitToRect(rect, transformFormPixel);
            RaisePropertyChanged(nameof(X));
            RaisePropertyChanged(nameof(Y));
            RaisePropertyChanged(nameof(Rotation));
        }
    }
}
