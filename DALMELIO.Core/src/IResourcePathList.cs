/*
 * Enumerates resource paths and lists their priorities. It holds the path to save to and looks up
 * a path string for each priority.
 */
using System.Collections.Generic;
using DALMELIO.Core.Collections;

namespace DALMELIO.Core
{
    public interface IResourcePathList : IEnumerable<ResourcePath>
    {
        IReadableList<ResourceDefPriorityEnum> Priorities { get; }

        ResourcePath SaveToPath { get; set; }

        bool PresetMode { get; }

        string this[ResourceDefPriorityEnum priority] { get; }
    }
}
