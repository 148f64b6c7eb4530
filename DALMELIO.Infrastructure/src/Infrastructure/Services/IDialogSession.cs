/*
 * Declares a dialog session whose content can be swapped, and which closes with or without a
 * parameter.
 */
namespace DALMELIO.Infrastructure.Services
{
    public interface IDialogSession
    {
        bool IsEnded { get; }
        object CloseParameter { get; }
        object Content { get; }

        void UpdateContent(object content);
        // Session Close
        void Close();
        void Close(object parameter);



    }
}
