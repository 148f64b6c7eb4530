/*
 * Common base for an operation's parameter view models. It keeps the owning operation view model
 * and the model parameter, and exposes the parameter's Sequence with change notification.
 * UpdateRef does nothing here and is left for subclasses to override.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool
{
	public class ParameterItemViewModelBase : ViewModel, IParameterItemViewModel, ISequence
	{
		public ParameterItemViewModelBase(CollectiveOperationItemViewModel parent, DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool.IParameterItem parameterItem)
		{
			Parent = parent;
			ParameterItem = parameterItem;
		}

		public IParameterItem ParameterItem { get; }
		public CollectiveOperationItemViewModel Parent { get; }

		public int Sequence
		{
			get
			{
				return ParameterItem.Sequence;
			}
			set
			{
				if (ParameterItem.Sequence != value)
				{
					ParameterItem.Sequence = value;
					RaisePropertyChanged(nameof(Sequence));
				}
			}
		}

		public virtual void UpdateRef()
		{
		}

		/// <summary>
		/// Raises the Sequence notification without touching the model value.
		/// </summary>
		public void RaiseSequence()
		{
			RaisePropertyChanged(nameof(Sequence));
		}
	}


}
