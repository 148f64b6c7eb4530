using System;

namespace DALMELIO.Infrastructure.Commands
{
    /// <summary>
    /// Threadsafe wrapper for <see cref="CommandBase"/>.
    /// </summary>
    public class Command : CommandBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Command"/> class.
        /// </summary>
        /// <param name="id">The id of the new command.</param>
        /// <param name="executeMethod">The delegate of the execute method.</param>
        /// <param name="postExecuteMethod">The delegate of the post execute method.</param>
        /// <param name="canExecuteMethod">The delegate of the can execute.</param>
        public Command(string id, Action<object> executeMethod, Action<object> postExecuteMethod = null, Func<object, bool> canExecuteMethod = null)
            : base(id, executeMethod, postExecuteMethod, canExecuteMethod, null)
        {
        }

        /// <summary>
        /// A command with a can-execute predicate and no post-execute step.
        /// </summary>
        public Command(string id, Action<object> executeMethod, Func<object, bool> onCanExecute)
            : base(id, executeMethod, null, onCanExecute, null)
        {
        }
    }
}
