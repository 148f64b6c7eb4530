/*
 * Declares showing content in a dialog host with opened and closing handlers; the returned task
 * yields an object when it completes.
 */
using System.Threading.Tasks;

namespace DALMELIO.Infrastructure.Services
{
    public delegate void DialogOpenedEventHandler(object sender, DialogOpenedEventArgs eventArgs);
    public delegate void DialogClosingEventHandler(object sender, DialogClosingEventArgs eventArgs);

    public interface IDialogHostService
    {
        Task<object> Show(object content, DialogOpenedEventHandler openedEventHandler, DialogClosingEventHandler closingEventHandler);
    }
}
