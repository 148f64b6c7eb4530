namespace DALMELIO.Presentation.Shell.Common.SelectType
{
    /// <summary>
    /// Which look a picker's combo box takes: the default one, or the one that fits a data grid
    /// cell.
    /// </summary>
    public enum ComboBoxStyleMode
    {
        Normal,
        DataGrid
    }
}
