/*
 * Describes one label drawn by AtomLabelGraphicsVP and resolves its position, text and OK/NG
 * colours through the owning atom's setting. The constructor builds a RefLabel from the setting
 * and Contents and takes X and Y from it. UpdateInteractiveLabelGraphic pushes the resolved values
 * back into the RefLabel, and CreateLabelGraphic builds the VPLabel added to the result record.
 */
using System.Numerics;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.Record
{
    public class VPLabelItem : LabelItemBase
    {
        private IAtom _atom;

        public VPLabelItem(IAtom atom) : base(atom)
        {
            _atom = atom;
            RefLabel = new RefLabel(atom.Setting, Contents);
            X = RefLabel.X;
            Y = RefLabel.Y;
        }

        /// <summary>
        /// The chained constructor creates the RefLabel first; Deserialize then overwrites the
        /// fields from XML.
        /// </summary>
        public VPLabelItem(IAtom atom, System.Xml.Linq.XElement xml) : this(atom)
        {
            _atom = atom;
            base.Deserialize(xml);
        }

        public RefLabel RefLabel { get; set; }

        public override void UpdateInteractiveLabelGraphic()
        {
            base.UpdateInteractiveLabelGraphic();
            try
            {
                // Any failure while resolving is swallowed, which can leave the RefLabel partly
                // updated.
                double x = _atom.Setting.GetReferencedData<double>(X);
                double y = _atom.Setting.GetReferencedData<double>(Y);
                RefLabel.X.CustomValue = x;
                RefLabel.Y.CustomValue = y;
                RefLabel.Text.CustomValue = Text;
            }
            catch
            {
            }
        }

        public VPLabel CreateLabelGraphic()
        {
            string color = Color;
            string backColor = BackColor;
            // When bound, the referenced bool chooses OK or NG colours. If the chosen state is not
            // visible, no label is drawn; for example, true with OKVisible off returns null.
            if (BindingToBoolResult)
            {
                bool result = _atom.Setting.GetReferencedData<bool>(BoolResult);
                if (result && OKVisible)
                {
                    color = OKColor;
                    backColor = OKBackColor;
                }
                else if (!result && NGVisible)
                {
                    color = NGColor;
                    backColor = NGBackColor;
                }
                else
                {
                    return null;
                }
            }


            VPLabel label = new VPLabel();
            label.Color = color;
            label.BackColor = backColor;
            label.FontSize = FontSize;
            label.FontFamily = FontFamily;
            label.X = _atom.Setting.GetReferencedData<double>(X);
            label.Y = _atom.Setting.GetReferencedData<double>(Y);
            // Coordinates are always taken as pixel-space values.
            label.SpaceName = "Pixel";
            label.Text = Text;
            return label;
        }
    }
}
