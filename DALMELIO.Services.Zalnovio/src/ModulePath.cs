/*
 * Wraps a single path string, empty by default, and returns it unchanged from ToString.
 */
namespace DALMELIO.Services.Zalnovio
{
    public class ModulePath
    {
        #region Properties
        public string Path { get; set; } = string.Empty;

        public override string ToString()
        {
            return this.Path;
        }
        #endregion
    }
}
