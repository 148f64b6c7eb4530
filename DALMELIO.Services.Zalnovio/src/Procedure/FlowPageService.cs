/*
 * Owns a single FlowPageSet created in the constructor; Reset forwards to it when it is the
 * concrete FlowPageSet, and Initialize starts the shared ProcessSetConnectorService.
 */
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure;
/// <summary>
/// 流程管理服务
/// </summary>
public class FlowPageService : IFlowPageService, IResetService
{
	public IFlowPageSet FlowPageSet { get; }

	/// <summary>
	/// 构造函数
	/// </summary>
	public FlowPageService()
	{
		FlowPageSet = new FlowPageSet();
	}

	public void Reset()
	{
		(FlowPageSet as FlowPageSet)?.Reset();
	}

	public void Initialize()
	{
		ProcessSetConnectorService.Instance.Initialize();
	}
}
