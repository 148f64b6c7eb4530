using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// A named group of toolbox entries, in the order they were added.
    /// </summary>
    public class GroupToolInfo
    {
        public string Name { get; set; }

        public string Icon { get; set; }

        public bool IsVisible { get; set; } = true;

        public List<ToolInfo> Items { get; } = new List<ToolInfo>();

        public void Add(ToolInfo info)
        {
            Items.Add(info);
        }
    }
}
