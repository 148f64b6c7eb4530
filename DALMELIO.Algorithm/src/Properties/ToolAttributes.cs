using System;

namespace DALMELIO.Algorithm.Properties
{
    /// <summary>
    /// Display name of a tool: its key and the type that manages its kind of tool.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public DisplayNameAttribute(string name, Type managerType)
        {
            Name = name;
            ManagerType = managerType;
        }

        public string Name { get; }

        public Type ManagerType { get; }
    }

    /// <summary>
    /// The tool kind's name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ToolTypeAttribute : Attribute
    {
        public ToolTypeAttribute(string toolType)
        {
            ToolType = toolType;
        }

        public string ToolType { get; }
    }

    /// <summary>
    /// The tool's icon key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ImageAttribute : Attribute
    {
        public ImageAttribute(string imageKey)
        {
            ImageKey = imageKey;
        }

        public string ImageKey { get; }
    }

    /// <summary>
    /// The tool's title and description translation keys.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DescriptionAttribute : Attribute
    {
        public DescriptionAttribute(string titleKey, string descriptionKey)
        {
            TitleKey = titleKey;
            DescriptionKey = descriptionKey;
        }

        public string TitleKey { get; }

        public string DescriptionKey { get; }
    }

    /// <summary>
    /// The key of the image display editor the tool's results are shown in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ImageDisplayEditorAttribute : Attribute
    {
        public ImageDisplayEditorAttribute(string editorKey)
        {
            EditorKey = editorKey;
        }

        public string EditorKey { get; }
    }

    /// <summary>
    /// Manager type named by the create-record tool's display name.
    /// </summary>
    public static class EditRecordManager
    {
    }

    /// <summary>
    /// Manager type named by the label-graphics tool's display name.
    /// </summary>
    public static class LabelGraphicsManager
    {
    }
}
