/*
 * Holds a collection of interactive VisionPro graphics with some owner metadata, and recolors them
 * all for a given status. SetColor walks every graphic in Graphics. For Available it restores this
 * instance's own Color and SelectedColor at line width 1. For any other status except DoNothing it
 * takes the color from the shared GraphicColorDic at line width 3.
 */
using Cognex.VisionPro;
using System.Collections.Generic;

namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    public class GraphicInfo
    {
        /// <summary>
        /// Lookup used by SetColor for every status other than Available and DoNothing; SetColor
        /// throws KeyNotFoundException for a status missing from this table.
        /// </summary>
        public static readonly Dictionary<GraphicStatus, CogColorConstants> GraphicColorDic = new Dictionary<GraphicStatus, CogColorConstants> {
            {GraphicStatus.Available, CogColorConstants.Green},
            {GraphicStatus.Selected,CogColorConstants.Magenta },
            {GraphicStatus.Param,CogColorConstants.Magenta }
        };

        public string InnerAtomID { get; set; }
        public string Output { get; set; }
        public bool IsInteractive { get; set; }
        public bool NeedNotify { get; set; }
        public bool NeedSetColor { get; set; } = true;
        public CogGraphicInteractiveCollection Graphics { get; set; }

        public CogColorConstants Color { get; set; } = CogColorConstants.Green;
        public CogColorConstants SelectedColor { get; set; } = CogColorConstants.Green;

        /// <summary>
        /// Graphics must be non-null or the foreach throws; null entries are skipped, and DoNothing
        /// leaves every graphic untouched.
        /// </summary>
        public void SetColor(GraphicStatus status)
        {
            foreach (ICogGraphicInteractive interactive in Graphics)
            {
                if (status != GraphicStatus.DoNothing && interactive != null)
                {
                    if(status == GraphicStatus.Available)
                    {
                        interactive.Color = this.Color;
                        interactive.SelectedColor = this.SelectedColor;
                        interactive.LineWidthInScreenPixels = 1;
                    }
                    else
                    {
                        interactive.Color = GraphicColorDic[status];
                        interactive.SelectedColor = GraphicColorDic[status];
                        interactive.LineWidthInScreenPixels = 3;
                    }
                }
            }
        }
    }
}
