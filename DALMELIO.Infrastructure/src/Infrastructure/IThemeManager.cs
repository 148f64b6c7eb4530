/*
 * Declares a theme, which holds icons, returns an icon string for an icon and state, and returns a
 * color swatch string for an integer. Also declares a manager exposing the current and supported
 * themes, a change event, resource loading and plugin resources added by URI.
 */
using System.Collections.Generic;
using System;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.Enums;

namespace DALMELIO.Infrastructure
{
    public interface ITheme
    {
        string Name { get; }
        string Description { get; }

        IconStyleEnum CurrentIconStyle { get; }
        List<IconStyleEnum> SupportIconStyles { get; }

        void AddIcons(IEnumerable<IconInfo> icons);
        void AddIcon(IconInfo icon);

        string GetIcon(IconEnum icon, IconStateEnums iconState = IconStateEnums.Normal);


        string GetAtomColorSwatch(int colorEnum);
    }

    public interface IThemeManager
    {
        ITheme CurrentTheme { get; }

        IReadOnlyList<ITheme> SupportedThemes { get; }

        event EventHandler ThemeChanged;

        void AddPluginResources(string pluginName, IEnumerable<Uri> pluginResourceUris);

        void LoadResouces();
    }
}
