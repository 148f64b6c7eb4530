/*
 * Exposes an Action as a read-only property named Task, which is not a System.Threading.Tasks
 * Task.
 */
namespace DALMELIO.Infrastructure.Services
{
    using System;

    public interface IWizardTask
    {
        Action Task { get; }
    }
}
