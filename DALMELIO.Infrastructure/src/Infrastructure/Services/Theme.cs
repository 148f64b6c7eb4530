using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Infrastructure.Services
{
    /// <summary>
    /// A theme named after its folder under the themes folder. It keeps the icons the icon
    /// repository finds for it, one per icon, a later one replacing an earlier one, and gives the
    /// atoms of a process unit a background colour by the unit's index (none below 0).
    /// </summary>
    public class Theme : ITheme
    {
        private static readonly string[] AtomColorSwatches =
        {
            "#FFB3E5FC", "#FFC8E6C9", "#FFFFF9C4", "#FFFFCCBC", "#FFD1C4E9", "#FFF8BBD0", "#FFB2DFDB", "#FFDCEDC8"
        };

        private readonly Dictionary<IconEnum, IconInfo> _icons = new Dictionary<IconEnum, IconInfo>();

        public Theme(string name)
        {
            Name = name;
            Description = name;
        }

        public string Name { get; }

        public string Description { get; }

        public IconStyleEnum CurrentIconStyle => IconStyleEnum.Modern;

        public List<IconStyleEnum> SupportIconStyles { get; } = Enum.GetValues(typeof(IconStyleEnum)).Cast<IconStyleEnum>().ToList();

        public void AddIcons(IEnumerable<IconInfo> icons)
        {
            foreach (var icon in icons)
            {
                AddIcon(icon);
            }
        }

        public void AddIcon(IconInfo icon)
        {
            lock (_icons)
            {
                _icons[icon.Name] = icon;
            }
        }

        /// <summary>
        /// The path (or glyph) of the icon in the given state; null for an icon the theme lacks.
        /// </summary>
        public string GetIcon(IconEnum icon, IconStateEnums iconState = IconStateEnums.Normal)
        {
            IconInfo info;
            lock (_icons)
            {
                if (!_icons.TryGetValue(icon, out info))
                {
                    return null;
                }
            }
            switch (iconState)
            {
                case IconStateEnums.Highlight:
                    return info.HighlightPath;
                case IconStateEnums.Disabled:
                    return info.DisabledPath;
                default:
                    return info.NormalPath;
            }
        }

        public string GetAtomColorSwatch(int colorEnum)
        {
            return colorEnum < 0 ? null : AtomColorSwatches[colorEnum % AtomColorSwatches.Length];
        }
    }
}
