/*
 * Exposes the flow page set and an Initialize step, on top of IResetService.
 */
using DALMELIO.Core.Interfaces;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific
{
    public interface IFlowPageService : IResetService
    {
        void Initialize();

        IFlowPageSet FlowPageSet { get; }
    }
}
