/*
 * Declares stopping and restarting a startup progress check, and replacing its cursor, which
 * returns an ICursor.
 */
using DALMELIO.Core;

namespace DALMELIO.Infrastructure.MessageService
{
    using DALMELIO.Core.Interfaces;

    public interface IStartupProgressCheck
    {
        void Stop();
        void Restart();
        ICursor ReplaceCursor(ICursor newCursor);
    }
}
