using DALMELIO.Core.Enums;

namespace DALMELIO.Core.Interfaces
{
    /// <summary>
    /// Shows a message box and returns the button the user chose.
    /// </summary>
    public interface ISimpleMessage
    {
        MessageBoxResultExtend ShowMessageBox(string title, string info, MessageBoxButtonEnum buttonType);
    }
}
