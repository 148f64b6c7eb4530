/*
 * Connects or disconnects whichever TCP connection is current, and flips the label. It does
 * nothing while CurrentTcp is null. CommunicationManagerViewModel reassigns CurrentTcp whenever
 * the user switches between service and client.
 */
using DALMELIO.Services.Zalnovio.Device.Communication;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class TcpConnectViewModel : ConnectViewModel
    {
        public Tcp CurrentTcp { get; set; }

        public override void SetConnected(bool connect)
        {
            if (CurrentTcp == null) return;
            if (connect)
            {
                CurrentTcp.Initialize();
                ConnectName = ClosedDisplayName;
            }
            else
            {
                CurrentTcp.UnInitialize();
                ConnectName = ConnectedDisplayName;
            }
        }
    }
}
