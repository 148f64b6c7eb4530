/*
 * Holds an icon identifier together with the image paths for its normal, highlighted and disabled
 * states. The identifier is fixed at construction, while the description and the three paths stay
 * settable.
 */
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Enums;

namespace DALMELIO.Infrastructure
{
    public class IconInfo : INamedObject<IconEnum>
    {
        public IconEnum Name { get; }
        public string Description{get;set;}
        public string NormalPath{get;set;}
        public string HighlightPath{get;set;}
        public string DisabledPath{get;set;}

        public IconInfo(IconEnum icon)
        {
            Name = icon;
        }

        /// <summary>
        /// Uses one image for every state. For example, path "a.png" sets NormalPath, HighlightPath
        /// and DisabledPath all to "a.png".
        /// </summary>
        public IconInfo(IconEnum icon, string path):this(icon, path, path, path)
        {
            
        }

        /// <summary>
        /// Chains to the identifier-only constructor first, so Name is set before the three paths
        /// are assigned.
        /// </summary>
        public IconInfo(IconEnum icon, string normalPath, string highlightPath, string disabledPath):this(icon)
        {
            NormalPath = normalPath;
            HighlightPath = highlightPath;
            DisabledPath = disabledPath;
        }
    }
}
