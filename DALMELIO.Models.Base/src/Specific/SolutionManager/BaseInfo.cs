namespace DALMELIO.Models.Base.Specific.SolutionManager
{
    /// <summary>
    /// A name and a description, shared by the project, template and config entries.
    /// </summary>
    public class BaseInfo
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
