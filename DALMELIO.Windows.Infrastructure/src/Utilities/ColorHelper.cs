/*
 * Extension methods that copy a core VPColor's alpha, red, green and blue channels into a WPF
 * Color, or into a new solid brush.
 */
using DALMELIO.Core;
using System.Windows.Media;

namespace DALMELIO.Windows.Infrastructure.Utilities
{
	public static class ColorHelper
	{
		public static Color ToWindowColor(this VPColor vColor)
		{
			return Color.FromArgb(vColor.A, vColor.R, vColor.G, vColor.B);
		}
		public static Brush ToWindowBrush(this VPColor vColor)
		{
			return new SolidColorBrush(vColor.ToWindowColor());
		}
	}
}
