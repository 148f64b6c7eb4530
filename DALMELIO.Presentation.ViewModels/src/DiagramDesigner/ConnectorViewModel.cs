/*
 * Binds one IConnector on the diagram, holding its start and end points. Removing a connector can
 * be gated by a confirmation dialog controlled by a system setting.
 */
using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.SystemServices;
using System.Collections.Generic;

namespace DALMELIO.Presentation.ViewModels.DiagramDesigner
{
	public class ConnectorViewModel : DesignerCompositionViewModel
	{
		private IConnector _connector;

		private DiagramPoint _startPoint = new DiagramPoint();
		private DiagramPoint _endPoint = new DiagramPoint();

		public ConnectorViewModel(IConnector connector)
			: base(connector)
		{
			_connector = connector;
		}

		public IConnector Connector => _connector;

		public DiagramPoint StartPoint
		{
			get => _startPoint;
			set
			{
				if (_startPoint != value)
				{
					// The connector's Left/Top follow its start point and are updated before the
					// new point is stored and announced.
					Left = value.Point.X;
					Top = value.Point.Y;
					_startPoint = value;
					RaisePropertyChanged(nameof(StartPoint));
				}
			}
		}

		public DiagramPoint EndPoint
		{
			get => _endPoint;
			set
			{
				if (_endPoint != value)
				{
					_endPoint = value;
					RaisePropertyChanged(nameof(EndPoint));
				}
			}
		}

		protected override void Remove(object obj)
		{
			var sysSettingManager = ServiceManager.Instance.GetService<ISystemSettingManager>();
			// The "RemoveItemShowDialog" boolean setting decides whether the user must confirm.
			// With the dialog, only a Yes answer disconnects; any other answer leaves the
			// connector in place.
			var para = (sysSettingManager.Parameters.GetItem("RemoveItemShowDialog") as Models.Base.Parameters.BoolParameter);

			if (para.Value)
			{
				var msbs = ServiceManager.Instance.GetService<IMessageBoxService>();
				var result = msbs.ShowMessageBox("Atom.Designer.MenuItem.Remove.Title", "Atom.Designer.MenuItem.Remove.Info", Core.Enums.MessageBoxButtonEnum.YesNo);
				if (result == Core.Enums.MessageBoxResultExtend.Yes)
				{
					Disconnect(obj);
				}
			}
			else
			{
				Disconnect(obj);
			}

		}

		private void Disconnect(object obj)
		{
			// Runs the base removal, then removes the connector from the current flow page.
			base.Remove(obj);

            List<IDiagramDesignItem> designItems = new List<IDiagramDesignItem> { Connector };
            DiagramDesignerService.CurrentFlowPage.RemoveDesignItems(designItems);
        }

        public override bool HasIntersection(DRect rect)
		{
			// Selected when either endpoint lies inside the rectangle; the line between them is
			// not tested.
			return rect.Contains(StartPoint.Point) || rect.Contains(EndPoint.Point);
		}
	}
}
