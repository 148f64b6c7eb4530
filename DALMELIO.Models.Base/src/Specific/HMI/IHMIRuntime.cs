namespace DALMELIO.Models.Base.Specific.HMI
{
    /// <summary>
    /// Where and how an operator window is shown at runtime.
    /// </summary>
    public interface IHMIRuntime
    {
        double Width { get; set; }

        double Height { get; set; }

        double Top { get; set; }

        double Left { get; set; }

        bool FullScreen { get; set; }

        /// <summary>
        /// Window state as its number (0 normal, 1 minimized, 2 maximized).
        /// </summary>
        int WindowState { get; set; }
    }
}
