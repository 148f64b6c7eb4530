/*
 * Lets the user pick how a connector's signal is combined, and shows it as a short text marker.
 * The chosen type is written through to the IConnectorSignal and recorded in the operation log
 * with its old and new values.
 */
using System.ComponentModel;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.ViewModels.DiagramDesigner
{
    public class ConnectorSignalChoiceViewModel : ViewModel
    {
        private IConnectorSignal _connectorSignal;

        private SignalTypeEnum _signalType;

        public ConnectorSignalChoiceViewModel(IConnectorSignal connectorSignal)
        {
            _connectorSignal = connectorSignal;
            // A null connector leaves the type at its default; the setter still works but then
            // writes nothing to the model.
            if (_connectorSignal != null)
            {
                _signalType = _connectorSignal.SignalType;
            }
        }

        public IConnectorSignal ConnectorSignal => _connectorSignal;
        public SignalTypeEnum SignalType
        {
            get => _signalType;
            set
            {
                if (_signalType != value)
                {
                    var oldType = _signalType;

                    _signalType = value;
                    if (_connectorSignal != null)
                    {
                        _connectorSignal.SignalType = _signalType;
                    }

                    RaisePropertyChanged(nameof(SignalType));
                    // SignalText is derived from SignalType, so it must be re-notified whenever
                    // the type changes.
                    RaisePropertyChanged(nameof(SignalText));

                    try
                    {
                        // Logs the target atom's display name with the translated old and new type
                        // names. Any failure while logging is swallowed, so the change already
                        // applied stays in effect.
                        ServiceManager.Instance.GetService<ILoggerService>()?.OperationLog
                            ?.WriteLog(TranslateHelper.Translate(nameof(ConnectorSignal)), TranslateHelper.Translate("ConnectorSignal.ChangeSignalType"),
                                _connectorSignal?.TargetAtom?.DisplayName,
                                TranslateHelper.Translate($"ConnectorSignal.{oldType.ToString()}"), TranslateHelper.Translate($"ConnectorSignal.{_signalType.ToString()}"));
                    }
                    catch
                    {

                    }

                }
            }
        }

        public string SignalText
        {
            get
            {
                // None and any unlisted value show "/", Any shows "1" and All shows "ALL".
                switch (SignalType)
                {
                    case SignalTypeEnum.None:
                        return "/";
                    case SignalTypeEnum.Any:
                        return "1";
                    case SignalTypeEnum.All:
                        return "ALL";
                    default:
                        return "/";
                }
            }
        }
    }
}
