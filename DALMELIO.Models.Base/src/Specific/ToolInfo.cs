namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// One entry of the toolbox. Key is "GroupName.Name", the name the toolbox looks tools up by.
    /// </summary>
    public class ToolInfo
    {
        public string Key => GroupName + "." + Name;

        public string Name { get; set; }

        public string GroupName { get; set; }

        public string Description { get; set; }

        public string Icon { get; set; }

        public string IconRef { get; set; }

        /// <summary>
        /// Key of the tool's page in the help topics.
        /// </summary>
        public string HelpTopic { get; set; }

        public bool IsEnabled { get; set; } = true;

        public override string ToString()
        {
            return Key;
        }
    }
}
