/*
 * Lets the user choose between the device manager's first TCP service and first TCP client, edit
 * that connection's IP and port, and connect or disconnect it. Initialize picks the starting
 * connection, preferring the service, and builds the IP and port editors. The ServiceChecked and
 * ClientChecked flags act as a radio pair. Each switch goes through SetCurrentTcp, which points
 * the connect view model and both editors at the chosen connection. Update writes the edited
 * values back and initializes the connection. A command opens the communication protocol PDF from
 * the template project folder.
 */
using System.IO;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.Communication;

namespace DALMELIO.Presentation.ViewModels.GlueWizard
{
    public class CommunicationManagerViewModel : GlueItemPageBaseViewModel
    {
        GlueDeviceManager _deviceManager;
        Tcp _client;
        Tcp _service;
        Tcp _currentTcp;
        /// <summary>
        /// Starts true, so the service option shows as selected before the user picks anything.
        /// </summary>
        bool _serviceChecked = true;
        bool _clientChecked;

        public CommunicationManagerViewModel(GlueConfigViewModel config, GlueDeviceManager deviceManager) : base(config)
        {
            _deviceManager = deviceManager;
            OpenCommunicationProtocolCommand = new Command("OpenCommunicationProtocol", OnOpenCommunicationProtocolCommandExecuter);
            TcpConnectVM = new TcpConnectViewModel();
        }

        public bool ClientChecked
        {
            get{ return _clientChecked; }
            set
            {
                if(_clientChecked != value)
                {
                    _clientChecked = value;
                    if (value)
                    {
                        SetCurrentTcp(_client);
                        // Clearing the other flag is what keeps the pair exclusive. The nested
                        // setter gets false, so it does not call SetCurrentTcp again.
                        ServiceChecked = false;
                    }
                    RaisePropertyChanged(nameof(ClientChecked));
                }
            }
        }

        public bool ServiceChecked
        {
            get { return _serviceChecked; }
            set
            {
                if (_serviceChecked != value)
                {
                    _serviceChecked = value;
                    if (value)
                    {
                        SetCurrentTcp(_service);
                        ClientChecked = false;
                    }
                    RaisePropertyChanged(nameof(ServiceChecked));
                }
            }
        }

        public TcpConnectViewModel TcpConnectVM { get; }
        public IpTextBoxHeaderViewModel IpTextBoxHeaderVM { get; private set; }
        public IntTextBoxHeaderViewModel IntTextBoxHeaderVM { get; private set; }

        public ICommand OpenCommunicationProtocolCommand { get; private set; }

        public override void Initialize()
        {
            // Only the first entry of each list is used. A null list or an empty list leaves the
            // field null.
            _client = _deviceManager.TcpClientList?.FirstOrDefault();
            _service = _deviceManager.TcpServiceList?.FirstOrDefault();
            if (_service != null)
                _currentTcp = _service;
            else if (_client != null)
                _currentTcp = _client;

            if(_currentTcp != null)
            {
                // The editors are created only once, and their lambdas read _currentTcp when
                // called. Later calls to Initialize or SetCurrentTcp therefore redirect them
                // without rebuilding them.
                if(IpTextBoxHeaderVM == null)
                    IpTextBoxHeaderVM=new IpTextBoxHeaderViewModel("TCP.IP", x => _currentTcp.InnerSettings.IP = x, () => _currentTcp.InnerSettings.IP);
                if(IntTextBoxHeaderVM == null)
                    IntTextBoxHeaderVM = new IntTextBoxHeaderViewModel("Port", x => _currentTcp.InnerSettings.Port = x, () => _currentTcp.InnerSettings.Port);

            }
            TcpConnectVM.CurrentTcp = _currentTcp;
        }

        public override void Update()
        {
            if (_currentTcp != null)
            {
                // Pushes the editor values into the current connection's settings before calling
                // Initialize on it, so the connection starts with the edited address.
                _currentTcp.InnerSettings.IP = IpTextBoxHeaderVM.Value;
                _currentTcp.InnerSettings.Port = IntTextBoxHeaderVM.Value;
                _currentTcp.Initialize();
            }
                

        }

        /// <summary>
        /// Expects Initialize to have created the header view models. A null tcp is ignored, which
        /// leaves the previous connection current.
        /// </summary>
        void SetCurrentTcp(Tcp tcp)
        {
            if (tcp == null)
                return;
            _currentTcp = tcp;
            TcpConnectVM.CurrentTcp = _currentTcp;
            IpTextBoxHeaderVM.Value = _currentTcp.InnerSettings.IP;
            IntTextBoxHeaderVM.Value = _currentTcp.InnerSettings.Port;
        }

        private void OnOpenCommunicationProtocolCommandExecuter(object obj)
        {
            string templatee = ResourceManager.GetValue<string>("Path", "TemplateProjectFolder", "../TemplateProj");
            // The PDF path is built from the root path, the configured template folder (default
            // "../TemplateProj") and GlueWizard/CommunicationProtocol.pdf. If the file is missing,
            // nothing happens.
            string pdfpath = Path.Combine(ServiceManager.RootPath, templatee, "GlueWizard/CommunicationProtocol.pdf");
            if (File.Exists(pdfpath))
            {
                System.Diagnostics.Process.Start(pdfpath);
            }
        }
    }
}
