/*
 * Wraps one IAtom as a bindable node on the diagram canvas, mirroring its position, size, status,
 * names, icon, lock, online and group state as properties that raise change notifications. The
 * constructor snaps the atom's Left/Top through AttachPoint and subscribes to the atom's events.
 * It then derives AtomType, because the geometry lookups and anchor math depend on it. Position
 * changes, whether from the setters or from the atom's own ValueChanged events, recompute the
 * input and output anchor points that connectors attach to. OnClean detaches every handler the
 * constructor attached. RunCommand runs the atom in one of three ways, depending on its kind.
 */
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.DataTypes;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Module;
using System;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;
using System.Collections.Generic;

namespace DALMELIO.Presentation.ViewModels.DiagramDesigner
{
	public class AtomThumbnailViewModel :
		DesignerCompositionViewModel,
		IIconHost,
		IAdornerConnector
	{
		/// <summary>
		/// The wrapped model; every geometry property reads and writes its DisplayCell directly
		/// rather than keeping a copy.
		/// </summary>
		private IAtom _atom;
		private object _icon;

		private DPoint _adornerConnectorStartPoint;

		private string _name;
		private string _customizeName;
		private string _content;

		private double _cellWidth;
		private double _cellHeight;

		private AtomType _atomType;

		/// <summary>
		/// Margin and corner-radius arrays hold four values each and are replaced wholesale by
		/// SetAtomGeometry; their setters compare by reference, so editing an element in place
		/// raises no notification.
		/// </summary>
		private double[] _nameMargin = new double[4];
		private double[] _statusMargin = new double[4];

		private double[] _cellCornerRadius = new double[4];

		private DiagramPoint _inputAnchor = new DiagramPoint();
		private DiagramPoint _outputAnchor = new DiagramPoint();

		private AtomStatus _status;
		private string _message = string.Empty;

		private bool _isNameEditable;

		private bool _isLocked;
		private double[] _lockMargin = new double[4];

		private OnLineStatus _onlineStatus;
		private double[] _onlineStatusMargin = new double[4];

		private GroupMode _groupMode;

		private ICommand _runCommand;

		private IThemeManager _themeManager;

		#region Constructor

		public AtomThumbnailViewModel(IAtom atom)
			: base(atom)
		{
			_themeManager = ServiceManager.Instance.GetService<IThemeManager>();
			_atom = atom;

			// Stored Left/Top are passed through AttachPoint before anything else reads them, the
			// same adjustment OnPropertyDataValueChanged applies on later moves.
			_atom.DisplayCell.Left.Value = AttachPoint(_atom.DisplayCell.Left.Value, true);
			_atom.DisplayCell.Top.Value = AttachPoint(_atom.DisplayCell.Top.Value, false);
			_icon = IconRepository.GetIcon(atom.Tool.IconRef);

			// If the IconRef lookup yields IconEnum.none or an empty string, the icon falls back
			// to a lookup by Tool.Icon.
			if (_icon is IconEnum && (IconEnum)_icon == IconEnum.none ||
				_icon is string && (string)_icon == string.Empty)
			{
				_icon = IconRepository.GetIcon(atom.Tool.Icon);
			}
            // OnClean runs once _atom is set and before the handlers below are attached, so this
            // instance's handlers are detached ahead of subscribing.
            OnClean();
            _status = atom.Status;
			_atom.DisplayCell.Left.ValueChanged += new System.EventHandler(this.OnPropertyDataValueChanged);
			_atom.DisplayCell.Top.ValueChanged += new System.EventHandler(this.OnPropertyDataValueChanged);
			_atom.StatusChanged += new System.EventHandler(this.OnAtomStatusChanged);
			_atom.BackgroundEnumChanged += new System.EventHandler<ValueChangedEventArgs<int>>(this.OnBackgroundEnumChanged);
			_atom.DisplayNameChanged += this.Atom_OnDisplayNameChanged;
			_name = atom.DisplayName;
			// An empty CustomizedName falls back to the translated tool key, so the label is never
			// blank because of a missing custom name.
			_customizeName = string.IsNullOrEmpty(atom.CustomizedName) ? TranslateHelper.Translate(atom.Tool.Key) : atom.CustomizedName;
			RaisePropertyChanged(nameof(CustomizeName));

			// The order matters: SetAtomGeometry reads AtomType to pick cell sizes and margins,
			// and UpdateAnchorPoints needs those CellWidth and Width values.
			SetAtomType(atom);
			SetAtomGeometry();
			UpdateAnchorPoints();

			IsEnabled = atom.IsEnabled;

			ZIndex = 1;

			// Only atom kinds that expose these interfaces get the lock, online-status or
			// group-mode tracking; for other atoms these fields keep their defaults.
			if (atom is IPasswordAtom passwordAtom)
			{
				_isLocked = !string.IsNullOrEmpty(passwordAtom.Password);
				passwordAtom.PasswordChanged += this.Atom_OnPasswordChanged;
			}

			//->for online status
			if (atom is IOnlineAtom onlineAtom) 
			{
				_onlineStatus = onlineAtom.OnLineStatus;
				onlineAtom.OnLineStatusChanged += this.LineAtom_OnLineStatusChanged;
			}
			
			//-> for group
			if (atom is AtomGroupModule atomGroup)
			{
				_groupMode = atomGroup.MySetting.GroupMode;
				atomGroup.MySetting.GroupModeChanged += this.GroupModule_OnGroupModeChanged;
			}
		}

		#endregion

		public IDisplayElement DisplayElement => _atom;

		public IAtom Atom => _atom;

		public string Name
		{
			get => _name;
			set
			{
				if (_name != value)
				{
					_name = value;
					RaisePropertyChanged(nameof(Name));
				}
			}
		}

		public string CustomizeName 
		{ 
			get => _customizeName;
			set
			{
				if (_customizeName != value)
				{
					_customizeName = value;
					//->显示:只修改当前
					Atom.CustomizedName = _customizeName;
					RaisePropertyChanged(nameof(CustomizeName));

					//->refer name -- only show
					Name = Atom.DisplayName;
				}
			}
		}

		public string AtomKey => TranslateHelper.GetTranslation(_atom.Tool.Key);

		/// <summary>
		/// These read the step's common results by name; the value must be a boxed DateTime, or
		/// double for TimeUsed, or the cast throws.
		/// </summary>
		public DateTime StartTime => (DateTime)_atom.CommonResultItems.GetItemByName("StartTime").Value;

		public DateTime EndTime => (DateTime)_atom.CommonResultItems.GetItemByName("EndTime").Value;

		public double TimeSpan=>(double)_atom.CommonResultItems.GetItemByName("TimeUsed").Value;

		public string Content
		{
			get { return _content; }
			set
			{
				if (_content != value)
				{
					_content = value;
					RaisePropertyChanged(nameof(Content));
				}
			}
		}

		public override double Top
		{
			get => _atom.DisplayCell.Top.Value;
			set
			{
				// Moving the cell recomputes the anchors before notifying, so bindings that react
				// to Top already see the updated connection points.
				if (_atom.DisplayCell.Top.Value != value)
				{
					_atom.DisplayCell.Top.Value = value;
					UpdateAnchorPoints();
					RaisePropertyChanged(nameof(Top));
				}
			}
		}

		public override double Left
		{
			get => _atom.DisplayCell.Left.Value;
			set
			{
				if (_atom.DisplayCell.Left.Value != value)
				{
					_atom.DisplayCell.Left.Value = value;
					UpdateAnchorPoints();
					RaisePropertyChanged(nameof(Left));
				}
			}
		}

		public double Width
		{
			get => _atom.DisplayCell.Width.Value;
			set
			{
				if (_atom.DisplayCell.Width.Value != value)
				{
					_atom.DisplayCell.Width.Value = value;
					RaisePropertyChanged(nameof(Width));
				}
			}
		}

		public double Height
		{
			get => _atom.DisplayCell.Height.Value;
			set
			{
				if (_atom.DisplayCell.Height.Value != value)
				{
					_atom.DisplayCell.Height.Value = value;
					RaisePropertyChanged(nameof(Height));
				}
			}
		}

		/// <summary>
		/// Resolved on every read from the current theme; OnBackgroundEnumChanged only re-raises
		/// this property so the binding reads it again.
		/// </summary>
		public string Background => _themeManager.CurrentTheme.GetAtomColorSwatch(_atom.BackgroundEnum);

		public double CellWidth
		{
			get => _cellWidth;
			private set
			{
				if (_cellWidth != value)
				{
					_cellWidth = value;
					RaisePropertyChanged(nameof(CellWidth));
				}
			}
		}

		public double CellHeight
		{
			get => _cellHeight;
			private set
			{
				if (_cellHeight != value)
				{
					_cellHeight = value;
					RaisePropertyChanged(nameof(CellHeight));
				}
			}
		}

		public double[] NameMargin
		{
			get => _nameMargin;
			set
			{
				if (_nameMargin != value)
				{
					_nameMargin = value;
					RaisePropertyChanged(nameof(NameMargin));
				}
			}
		}

		public double[] StatusMargin
		{
			get => _statusMargin;
			set
			{
				if (_statusMargin != value)
				{
					_statusMargin = value;
					RaisePropertyChanged(nameof(StatusMargin));
				}
			}
		}

		public double[] CellCornerRadius
		{
			get => _cellCornerRadius;
			set
			{
				if (_cellCornerRadius != value)
				{
					_cellCornerRadius = value;
					RaisePropertyChanged(nameof(CellCornerRadius));
				}
			}
		}

		public DiagramPoint InputAnchor
		{
			get => _inputAnchor;
			set
			{
				if (_inputAnchor != value)
				{
					_inputAnchor = value;
					RaisePropertyChanged(nameof(InputAnchor));
				}
			}
		}

		public DiagramPoint OutputAnchor
		{
			get => _outputAnchor;
			set
			{
				if (_outputAnchor != value)
				{
					_outputAnchor = value;
					// Replacing the output anchor also moves the adorner's drag start point,
					// keeping new connections starting from the output side.
					AdornerConnectorStartPoint = value.Point;
					RaisePropertyChanged(nameof(OutputAnchor));
				}
			}
		}

		public AtomType AtomType
		{
			get => _atomType;
			set
			{
				if (_atomType != value)
				{
					_atomType = value;
					RaisePropertyChanged(nameof(AtomType));
				}
			}
		}

		public AtomStatus Status
		{
			get => _status;
			set
			{
				if (_status != value)
				{
					_status = value;
					RaisePropertyChanged(nameof(Status));

					// The message is read from the step's "ErrorMessage" result when the status is
					// Failed; every other status clears it.
					if (value == AtomStatus.Failed)
					{
						if (_atom != null) Message = _atom.CommonResultItems.GetValueByName("ErrorMessage") as string;
					}
					else
					{
						Message = string.Empty;
					}
				}
			}
		}

		public string Message
		{
			get => _message;
			set
			{
				if (_message != value)
				{
					_message = value;
					RaisePropertyChanged(nameof(Message));
				}
			}
		}

		public object Icon
		{
			get => _icon;
			set
			{
				if (_icon != value)
				{
					_icon = value;
					RaisePropertyChanged(nameof(Icon));
				}
			}
		}

		public DPoint AdornerConnectorStartPoint
		{
			get => _adornerConnectorStartPoint;
			set
			{
				if (_adornerConnectorStartPoint != value)
				{
					_adornerConnectorStartPoint = value;
					RaisePropertyChanged(nameof(AdornerConnectorStartPoint));
				}
			}
		}

		public bool IsNameEditable
		{
			get => _isNameEditable;
			set
			{
				if (_isNameEditable != value)
				{
					_isNameEditable = value;
					RaisePropertyChanged(nameof(IsNameEditable));
				}
			}
		}

		public bool IsLocked
		{
			get => _isLocked;
			set
			{
				if (_isLocked != value)
				{
					_isLocked = value;
					RaisePropertyChanged(nameof(IsLocked));
				}
			}
		}

		public double[] LockMargin
		{
			get => _lockMargin;
			set
			{
				if (_lockMargin != value)
				{
					_lockMargin = value;
					RaisePropertyChanged(nameof(LockMargin));
				}
			}
		}

		public OnLineStatus OnlineStatus
		{
			get => _onlineStatus;
			set
			{
				if (_onlineStatus != value)
				{
					_onlineStatus = value;
					RaisePropertyChanged(nameof(OnlineStatus));
				}
			}
		}

		public double[] OnlineStatusMargin
		{
			get => _onlineStatusMargin;
			set
			{
				if (_onlineStatusMargin != value)
				{
					_onlineStatusMargin = value;
					RaisePropertyChanged(nameof(OnlineStatusMargin));
				}
			}
		}

		public GroupMode GroupMode
		{
			get => _groupMode;
			set 
			{ 
				if(_groupMode != value)
				{
					_groupMode = value;
					RaisePropertyChanged(nameof(GroupMode));
				}
			}
		}

		public ICommand RunCommand
		{
			get
			{
				if (_runCommand == null)
				{
					// Created lazily on first access and always executable; the CanExecute lambda
					// returns true.
					_runCommand = new Command("Run", this.Run, null, (obj) => true);
				}

				return _runCommand;
			}
		}

		/// <summary>
		/// Detaches each handler the constructor attached, including the type-specific password,
		/// online-status and group-mode ones, so a cleaned view model no longer reacts to the atom.
		/// </summary>
		protected override void OnClean()
		{
            base.OnClean();

            if (_atom != null)
			{
				_atom.StatusChanged -= new System.EventHandler(this.OnAtomStatusChanged);
				_atom.BackgroundEnumChanged -= new System.EventHandler<ValueChangedEventArgs<int>>(this.OnBackgroundEnumChanged);
				_atom.DisplayCell.Left.ValueChanged -= new System.EventHandler(this.OnPropertyDataValueChanged);
				_atom.DisplayCell.Top.ValueChanged -= new System.EventHandler(this.OnPropertyDataValueChanged);
				_atom.DisplayNameChanged -= this.Atom_OnDisplayNameChanged;

				if (_atom is IPasswordAtom passwordAtom)
				{
					passwordAtom.PasswordChanged -= this.Atom_OnPasswordChanged;
				}

				if (_atom is IOnlineAtom onlineAtom)
				{
					onlineAtom.OnLineStatusChanged -= this.LineAtom_OnLineStatusChanged;
				}

				if(_atom is AtomGroupModule atomGroup)
				{
					atomGroup.MySetting.GroupModeChanged -= this.GroupModule_OnGroupModeChanged;
				}
			}
		}

		/// <summary>
		/// The atom counts as selected only when its centre lies inside the rectangle; for example,
		/// Left 10, Width 80, Top 0, Height 40 tests the point (50, 20).
		/// </summary>
		public override bool HasIntersection(DRect rect)
		{
			var y = Top + Height / 2.0;
			var x = Left + Width / 2.0;

			return rect.Contains(x, y);
		}

		#region Protected Method

		protected override void Remove(object obj)
		{
			base.Remove(obj);

            // After the base removal, the atom itself is removed from the current flow page as a
            // one-item list.
            List<IDiagramDesignItem> designItems = new List<IDiagramDesignItem> { Atom };
            DiagramDesignerService.CurrentFlowPage.RemoveDesignItems(designItems);

        }

        #endregion

        #region Private Method

		private void OnBackgroundEnumChanged(object sender, ValueChangedEventArgs<int> e)
		{
			RaisePropertyChanged(nameof(Background));
		}


		/// <summary>
		/// Checks run in this order and the first match wins. A group atom is shown as Group only
		/// when OpenAsGroup() is true, and otherwise as Normal. A null atom leaves the field
		/// unchanged. The field is set directly, so no change notification is raised.
		/// </summary>
		private void SetAtomType(IAtom atom)
		{
			if (atom is IAtomBranchStart)
			{
				_atomType = AtomType.Branch;
			}
			else if (atom is IAtomLogic)
			{
				_atomType = AtomType.Logic;
			}
			else if (atom is IAtomSignal || atom is IAtomGroupStart)
			{
				_atomType = AtomType.Signal;
			}
			else if (atom is IAtomGroup spGroup)
			{
				if (spGroup.OpenAsGroup())
				{
					_atomType = AtomType.Group;
				}
				else
				{
					_atomType = AtomType.Normal;
				}
			}
			else if (atom != null)
			{
				_atomType = AtomType.Normal;
			}
		}

		/// <summary>
		/// Handles ValueChanged from the atom's Left/Top property data. It forwards the property
		/// name as a change notification, then re-applies AttachPoint to the new value and
		/// recomputes the anchors.
		/// </summary>
		protected virtual void OnPropertyDataValueChanged(object sender, EventArgs e)
		{
			var propertyData = sender as IPropertyData;
			if (propertyData != null)
			{
				RaisePropertyChanged(propertyData.PropertyName);

				if (propertyData.PropertyName == "Left")
				{
					_atom.DisplayCell.Left.Value = AttachPoint((double) propertyData.Value, true);
					UpdateAnchorPoints();
				}
				else if (propertyData.PropertyName == "Top")
				{
					_atom.DisplayCell.Top.Value = AttachPoint((double) propertyData.Value, false);
					UpdateAnchorPoints();
				}
			}
		}

		private void OnAtomStatusChanged(object sender, System.EventArgs e)
		{
			Status = Atom.Status;
		}

		protected virtual void SetAtomGeometry()
		{
			// Width and Height are fixed sizes, while cell size, margins and corner radius are
			// looked up per AtomType, so AtomType must be set before this runs.
			Width = AtomGeometryUtil.AtomWidth;
			Height = AtomGeometryUtil.AtomHeight;
			CellWidth = AtomGeometryUtil.GetAtomCellWidth(AtomType);
			CellHeight = AtomGeometryUtil.GetAtomCellHeight(AtomType);
			NameMargin = AtomGeometryUtil.GetAtomNameMargin(AtomType);
			StatusMargin = AtomGeometryUtil.GetAtomStatusMargin(AtomType);
			LockMargin = AtomGeometryUtil.GetAtomLockMargin(AtomType);
			OnlineStatusMargin = AtomGeometryUtil.GetAtomOnlineStatusMargin(AtomType);
			CellCornerRadius = AtomGeometryUtil.GetAtomCellCornerRadius(AtomType);
		}

		/// <summary>
		/// Input anchor sits at the left edge of the cell, output at the right edge, both inset by
		/// the anchor margin and vertically centred. For example, with Left 100, Width 80 and
		/// CellWidth 40, input x = 120 + margin and output x = 160 − margin. Only the Point of the
		/// existing anchor objects changes, so the anchor setters never fire; the adorner start
		/// point is therefore set explicitly.
		/// </summary>
		protected virtual void UpdateAnchorPoints()
		{
			InputAnchor.Point = new DPoint(
				Left + (Width - CellWidth) / 2 + AtomGeometryUtil.AnchorHorizontalMarginAbs,
				Top + (Height) / 2
			);
			OutputAnchor.Point = new DPoint(
				Left + (Width + CellWidth) / 2 - AtomGeometryUtil.AnchorHorizontalMarginAbs,
				Top + (Height) / 2
			);

			AdornerConnectorStartPoint = OutputAnchor.Point;
		}

		private void Run(object obj)
		{
			// Signal atoms are triggered by the user. The two dialog atoms run directly with
			// Run(true), without the wizard.
			if (_atom is IAtomSignal atomSignal)
			{
				atomSignal.UserTrigger();
			}
			else if (_atom is AtomDialogOpen || _atom is AtomDialogConfirm) // ->可以弹窗的
			{
				_atom.Run(true);
			}
			else
			{
				var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
				// Other atoms run inside a wizard that shows only a Cancel button. The callback
				// starts a task proxy named "Run" to do the work.
				wizardManager.Startup("Run", string.Empty, () =>
					{
						ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy(
							"Run",
							() =>
							{
								try
								{
									// A group module runs with Run(false) only if Validate()
									// passes; any other atom runs with Run(true).
									if (_atom is AtomGroupModule atomGroup)
									{
										if (atomGroup.Validate())
										{
											atomGroup.Run(false);
										}
									}
									else
									{
										_atom.Run(true);
									}
								}
								finally
								{
									// The wizard is closed in finally, so it goes away whether the
									// run succeeds, is skipped by validation or throws.
									wizardManager.Close();
								}
							}
						);
					},
					double.NaN,
					WizardButtonEnum.Cancel,
					true
				);
			}
		}

		private void Atom_OnPasswordChanged(object sender, string e)
		{
			// An empty or null password clears the lock; any non-empty password sets it.
			IsLocked = !string.IsNullOrEmpty(e);
		}

		private void LineAtom_OnLineStatusChanged(object sender, OnLineStatus e)
		{
			OnlineStatus = e;
		}

		//-> 重命名
		private void Atom_OnDisplayNameChanged(object sender, ValueChangedEventArgs<string> e)
		{
			//->customname
			_customizeName = string.IsNullOrEmpty(Atom.CustomizedName) ? TranslateHelper.Translate(Atom.Tool.Key) : Atom.CustomizedName;
			// The field is set directly instead of through CustomizeName, whose setter would write
			// the fallback translation back into Atom.CustomizedName.
			RaisePropertyChanged(nameof(CustomizeName));

			//->refer name -- only display
			Name = Atom.DisplayName;
		}

		private void GroupModule_OnGroupModeChanged(object sender, ValueChangedEventArgs<GroupMode> e)
		{
			GroupMode = e.NewValue;
		}

        #endregion
	}
}
