/*
 * Holds fixed pixel sizes for diagram atoms and derives per-AtomType cell sizes, corner radii and
 * four-element offset arrays for the name, status, online-status, lock and sub-atom parts. Every
 * margin method builds on GetAtomCellWidth or GetAtomCellHeight, so a type those switches do not
 * list yields NaN entries. Each call returns a new array.
 */
using System.Windows;

namespace DALMELIO.Presentation.ViewModels.DiagramDesigner
{
    public class AtomGeometryUtil
    {
        public static readonly double AtomWidth = 72;
        public static readonly double AtomHeight = 72;
        public static readonly double AnchorHorizontalMarginAbs = 12;
        public static readonly double AtomNameHeight = 34;
        public static readonly double AtomNameVerticalMarginAbs = 10;
        public static readonly double AtomStatusCircleDiam = 10;
        public static readonly double AtomOnlineStatusVerticalMarginAbs = 10;
        public static readonly double AtomCellWidth1 = 54;
        public static readonly double AtomCellWidth2 = 72;
        public static readonly double AtomCellHeight1 = 54;
        public static readonly double AtomCellHeight2 = 36;
        public static readonly double DefaultCornerRadius = 5;
        public static readonly double SubAtomHeight = 40;
        public static readonly double SubAtomWidth = 72;
        public static readonly double SubAtomCellWidth = 72;
        public static readonly double SubAtomCellHeight = 30;
        public static readonly double SubAtomConnectorWidth = 50;

        /// <summary>
        /// Signal cells are 54 wide, while Normal, Logic, Group, Branch and SubBranch are all 72.
        /// Any other type falls through to NaN.
        /// </summary>
        public static double GetAtomCellWidth(AtomType type)
        {
            switch (type)
            {
                case AtomType.Signal:
                    return AtomCellWidth1;
                case AtomType.Normal:
                case AtomType.Logic:
                case AtomType.Group:
                case AtomType.Branch:
                    return AtomCellWidth2;
                case AtomType.SubBranch:
                    return SubAtomCellWidth;
            }
            return double.NaN;
        }

        /// <summary>
        /// Heights use the same grouping: Signal 54, the four regular types 36, SubBranch 30, and
        /// anything else NaN.
        /// </summary>
        public static double GetAtomCellHeight(AtomType type)
        {
            switch (type)
            {
                case AtomType.Signal:
                    return AtomCellHeight1;
                case AtomType.Normal:
                case AtomType.Logic:
                case AtomType.Group:
                case AtomType.Branch:
                    return AtomCellHeight2;
                case AtomType.SubBranch:
                    return SubAtomCellHeight;
            }
            return double.NaN;
        }

        public static double[] GetAtomNameMargin(AtomType type)
        {
            // Only the fourth entry is set, to the negated sum of cell height, name height and
            // gap. A Signal gives -(54 + 34 + 10) = -98, and a Normal gives -80.
            return new double[] { 0, 0, 0, -(GetAtomCellHeight(type) + AtomNameHeight + AtomNameVerticalMarginAbs) };
        }

        public static double[] GetAtomStatusMargin(AtomType type)
        {
            // The first entry is a fixed 4, and the third is width-based. For a Signal it is -(54
            // + 10 + 10) = -74.
            return new double[] { 4, 0, -(GetAtomCellWidth(type) + AtomStatusCircleDiam + AtomNameVerticalMarginAbs), 0 };
        }

        public static double[] GetAtomOnlineStatusMargin(AtomType type)
        {
            // For a Normal, the second entry is -(72 / 2 + 10) = -46 and the third is -(72 + 10) =
            // -82.
            return new double[] { 4, -(GetAtomCellWidth(type) / 2 + AtomOnlineStatusVerticalMarginAbs), -(GetAtomCellWidth(type) + AtomStatusCircleDiam), 0 };
        }

        public static double[] GetAtomLockMargin(AtomType type)
        {
            // This uses the same width-based sum as the status margin, but puts it first and the
            // fixed 4 third. A Normal gives -92 in the first entry.
            return new double[] { -(GetAtomCellWidth(type) + AtomStatusCircleDiam + AtomNameVerticalMarginAbs), 0, 4, 0 };
        }

        public static double[] GetAtomCellCornerRadius(AtomType type)
        {
            // The height is read before the switch, so an unlisted type reads NaN here but still
            // gets four zeros from the default branch.
            double l = GetAtomCellHeight(type);
            switch (type)
            {
                case AtomType.Signal:
                case AtomType.Logic:
                case AtomType.Branch:
                case AtomType.SubBranch:
                    // Every radius is half the cell height, so a Signal gets 27 on each corner and
                    // a SubBranch gets 15.
                    return new double[] { l / 2, l / 2, l / 2, l / 2 };
                case AtomType.Normal:
                case AtomType.Group:
                    return new double[] { DefaultCornerRadius, DefaultCornerRadius, DefaultCornerRadius, DefaultCornerRadius };
                default:
                    return new double[4];
            }
        }

        public static double[] GetSubAtomsMargin(int subCount)
        {
            // The second and fourth entries center a stack of sub-atoms on the 72-high atom. Three
            // subs give -(120 - 72) / 2 = -24, and one sub gives +16. The third entry ignores the
            // count and is always -(72 + 72 + 50 - 12) = -182.
            return new double[] { 0, -(subCount * SubAtomHeight - AtomHeight) / 2, -(GetAtomCellWidth(AtomType.Logic) + SubAtomWidth + SubAtomConnectorWidth - AnchorHorizontalMarginAbs), -(subCount * SubAtomHeight - AtomHeight) / 2};

        }
    }
}
