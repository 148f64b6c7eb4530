/*
 * Backs an image view for MPA records. It turns the ROI geometries of an MPAImageViewSetting into
 * geometry view models, gives each ROI that has a label item in the setting a value label and a
 * region-number label, and measures each ROI on the current image to colour its label against
 * tolerances. The constructor and RefreshROIs build the geometry-ID maps and VM collections
 * through AddLabelVM, and MpaSetting_CollectionChanged keeps them in step with later changes in
 * the setting. Assigning Image recomputes every label and the ControlResult flags, while
 * RefreshLabel does so for one ROI. UpdateStep picks which ROIs and labels are shown for each
 * step.
 */
namespace DALMELIO.Presentation.ViewModels.Record
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using DALMELIO.Algorithm.Wrapper.Tool;
	using DALMELIO.Core;
	using DALMELIO.Core.Geometry;
	using DALMELIO.Core.Image;
	using DALMELIO.Infrastructure.Commands;
	using DALMELIO.Infrastructure.ViewModels;
	using DALMELIO.Models.Base.Specific;
	using DALMELIO.Models.Base.Specific.Enums;
	using DALMELIO.Presentation.ViewModels.Geometry;
	using DALMELIO.Services.Zalnovio.MPA;
	using ROIGroupType = DALMELIO.Services.Zalnovio.MPA.ROIGroupType;
	using StepType = DALMELIO.Services.Zalnovio.MPA.StepType;
	public class MPARecordViewModel : ViewModel
	{
		/// <summary>
		/// Holds ROI view models only when the view was built with canEditROIs true; otherwise the
		/// same geometry VMs go into _resultGraphicsVMs instead.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<VPGeometryViewModel> _roiVMs = new System.Collections.ObjectModel.ObservableCollection<VPGeometryViewModel>();

		/// <summary>
		/// Mixes non-editable geometry VMs with the value and region-number label VMs, so code that
		/// searches it by ID can hit either kind.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<VPGeometryViewModel> _resultGraphicsVMs = new System.Collections.ObjectModel.ObservableCollection<VPGeometryViewModel>();

		private ZoomMode _zoomMode;

		private string _displayTitle = string.Empty;

		private IVPImage _image;

		/// <summary>
		/// Keyed by geometry ID; only ROIs for which the setting returned a label item get an
		/// entry. It is also the lock object for the map updates and measurements in this class.
		/// </summary>
		private Dictionary<Guid, LabelItemViewModel> _geometryLabelItemVMMap = new Dictionary<Guid, LabelItemViewModel>();
		/// <summary>
		/// Records the group of every ROI added through AddLabelVM, whether or not it has a label,
		/// so Calculate and SetROIDisplay can tell which measurement or step applies.
		/// </summary>
		private Dictionary<Guid, ROIGroupType> _geometryGroupType = new Dictionary<Guid, ROIGroupType>();
		/// <summary>
		/// Keeps the VM created for each geometry ID so measurements can read its current Geometry
		/// after the user moves or resizes it.
		/// </summary>
		private Dictionary<Guid, VPGeometryViewModel> _geometryVMCache = new Dictionary<Guid, VPGeometryViewModel>();

		/// <summary>
		/// Groups shown in the View step; UpdateStep passes one of these three lists to
		/// SetROIDisplay.
		/// </summary>
		private IList<ROIGroupType> _viewROIGroupTypes = new List<ROIGroupType>()
		{
			ROIGroupType.Location,
			ROIGroupType.Similarity
		};
		private IList<ROIGroupType> _sharpnessROIGroupTypes = new List<ROIGroupType>()
		{
			ROIGroupType.Sharpness
		};
		private IList<ROIGroupType> _grayScaleROIGroupTypes = new List<ROIGroupType>()
		{
			ROIGroupType.GrayScale
		};

		private MPAImageViewSetting _imageSetting;
		private bool _canEditROIs;
		private Func<bool, bool> _videoAction;
		private Action _snapAction;
		private Action _saveImageAction;
		private bool _isVideoOn;

		private bool _isShowCross;
		private const string SegImageDepth8Gray = "8 Bit";
		private const string SegImageDepth16Gray = "16 Bit";
		private const string SegImageDepth24Color = "24 Bit";
		private const string SegImageDepth32Color = "32 Bit";
		private const string SegUnknown = "Unknown";

		public Dictionary<string, MPADataControlItem> GrayscaleTolerance { get; set; } = new Dictionary<string, MPADataControlItem>();

		public Dictionary<string, MPADataControlItem> SharpnessTolerance { get; set; } = new Dictionary<string, MPADataControlItem>();

		public Dictionary<string, MPADataControlItem> SimilarityTolerance { get; set; } = new Dictionary<string, MPADataControlItem>();

		/// <summary>
		/// Starts true for both groups and is reset to true on every Image assignment; a failing
		/// ROI sets its group to false. Assigning through the indexer adds a Similarity key the
		/// first time a similarity ROI fails.
		/// </summary>
		public Dictionary<ROIGroupType,bool> ControlResult { get; private set; } = new Dictionary<ROIGroupType, bool>()
		{
			{ ROIGroupType.GrayScale, true },
			{ ROIGroupType.Sharpness, true },
		};

		public event SelectedResultGraphicChangedDelegate SelectedResultGraphicChanged;

		public event SelectedResultGraphicChangedDelegate SelectedROIChanged;

		public double ImageWidth { get; private set; } = double.NaN;

		public double ImageHeight { get; private set; } = double.NaN;

		public string ImageBitDepth { get; private set; } = SegUnknown;

		public double CustomWidth { get; set; } = double.NaN;

		public double CustomHeight { get; set; } = double.NaN;

		public bool ShowOperationButtons { get; set; } = true;

		public ButtonCommand ShowOriginCommand { get; }

		public ButtonCommand ShowFitCommand { get; }

		public ButtonCommand ShowCrossCommand { get; }

		public ButtonCommand ShowFullScreenCommand { get; }

		public ButtonCommand SaveCommand { get; }

		public ButtonCommand SnapCommand { get; }

		public ButtonCommand VideoCommand { get; }

		/// <summary>
		/// Editing is allowed only while the ZALNOVIO service is stopped.
		/// </summary>
		public bool CanEdit => ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Stopped;


		public IVPImage Image
		{
			get => _image;
			set
			{
				try
				{
					// Reset before measuring so the flags describe this image only, not an earlier
					// failure.
					ControlResult[ROIGroupType.GrayScale] = true;
					ControlResult[ROIGroupType.Sharpness] = true;

					_image = value;
					// With no image every label shows "NA" rather than a stale value from the
					// previous image.
					if (_image == null)
					{
						ImageWidth = double.NaN;
						ImageHeight = double.NaN;
						ImageBitDepth = SegUnknown;
						lock (_geometryLabelItemVMMap)
						{
							foreach (var guid in _geometryLabelItemVMMap.Keys)
							{
								_geometryLabelItemVMMap[guid].LabelVM.Text = "NA";
							}
						}
					}
					else
					{
						ImageWidth = _image.Width;
						ImageHeight = _image.Height;
						// Only these four concrete image types have a named depth; any other
						// implementation reports "Unknown".
						if (_image is VPImage8Gray)
						{
							ImageBitDepth = SegImageDepth8Gray;
						}
						else if (_image is VPImage16Gray)
						{
							ImageBitDepth = SegImageDepth16Gray;
						}
						else if (_image is VPImage24Color)
						{
							ImageBitDepth = SegImageDepth24Color;
						}
						else if (_image is VPImage32Color)
						{
							ImageBitDepth = SegImageDepth32Color;
						}
						else
						{
							ImageBitDepth = SegUnknown;
						}

						lock (_geometryLabelItemVMMap)
						{
							foreach (var guid in _geometryLabelItemVMMap.Keys)
							{
								// Both lookups hold for every label key, because AddLabelVM fills
								// _geometryGroupType and _geometryVMCache for each ROI it labels.
								// Taking the cached VM's geometry means a moved ROI is measured
								// where it now is.
								var measured = Calculate(_image, _geometryGroupType[guid], _geometryVMCache[guid].Geometry);
								_geometryLabelItemVMMap[guid].LabelVM.Text = $"{measured}";


								// The region-number label's text is the key into the tolerance
								// tables, so a region with no entry is never flagged.
								var regionNo = _geometryLabelItemVMMap[guid].RegionNoLabelVM.Text;

								// A value fails when it lies strictly outside [Lower, Upper]; with
								// Lower 50 and Upper 200, 212.4 fails and 200 passes. A NaN value
								// fails no comparison and so counts as in tolerance.
								if ((_geometryGroupType[guid] == ROIGroupType.GrayScale && GrayscaleTolerance.ContainsKey(regionNo) && (measured > GrayscaleTolerance[regionNo].Upper || measured < GrayscaleTolerance[regionNo].Lower))
									|| (_geometryGroupType[guid] == ROIGroupType.Sharpness && SharpnessTolerance.ContainsKey(regionNo) && (measured > SharpnessTolerance[regionNo].Upper || measured < SharpnessTolerance[regionNo].Lower))
									|| (_geometryGroupType[guid] == ROIGroupType.Similarity && SimilarityTolerance.ContainsKey(regionNo) && (measured > SimilarityTolerance[regionNo].Upper || measured < SimilarityTolerance[regionNo].Lower)))
								{
									// The out-of-tolerance colour, and the group's ControlResult
									// flag drops to false.
									_geometryLabelItemVMMap[guid].LabelVM.Color = "#ffff0000";
									ControlResult[_geometryGroupType[guid]] = false;
								}
								else
								{
									_geometryLabelItemVMMap[guid].LabelVM.Color = "#ff00ff00";
								}
							}
						}
					}

					// The setting receives the image only after every label has been refreshed.
					// Any exception raised here or earlier is caught below and logged, and the
					// change notifications are then skipped.
					_imageSetting.Image = value;

					RaisePropertyChanged("Image");
					RaisePropertyChanged("ImageWidth");
					RaisePropertyChanged("ImageHeight");
					RaisePropertyChanged("ImageBitDepth");
				}
				catch (Exception ex)
				{
					Logger.WriteLineError("MPA Image Error: " + ex);
				}
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<VPGeometryViewModel> ROIVMs
		{
			get => _roiVMs;
			private set
			{
				_roiVMs = value;
				RaisePropertyChanged("ROIVMs");
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<VPGeometryViewModel> ResultGraphicsVMs
		{
			get => _resultGraphicsVMs;
			private set
			{
				_resultGraphicsVMs = value;
				RaisePropertyChanged("ResultGraphicsVMs");
			}
		}

		public ZoomMode ZoomMode
		{
			get => _zoomMode;
			set
			{
				_zoomMode = value;
				RaisePropertyChanged("ZoomMode");
			}
		}

		public bool IsShowCross
		{
			get => _isShowCross;
			set
			{
				// Returning early on an unchanged value stops redundant notifications; IsVideoOn
				// and DisplayTitle use the same guard.
				if (_isShowCross == value) return;

				_isShowCross = value;
				RaisePropertyChanged("IsShowCross");
			}
		}

		public bool IsVideoOn
		{
			get => _isVideoOn;
			set
			{
				if (_isVideoOn == value) return;

				_isVideoOn = value;
				RaisePropertyChanged("IsVideoOn");
			}
		}

		public string DisplayTitle
		{
			get => _displayTitle;
			set
			{
				if (_displayTitle == value) return;

				_displayTitle = value;
				RaisePropertyChanged("DisplayTitle");
			}
		}

		/// <summary>
		/// The callbacks are optional. Snap and save do nothing when theirs is null, and a null
		/// video callback keeps IsVideoOn false.
		/// </summary>
		public MPARecordViewModel(MPAImageViewSetting mpaSetting, bool canEditROIs = false, Func<bool, bool> videoButtonAction = null, Action snapButtonAction = null, Action saveImageButtonAction = null)
		{
			_imageSetting = mpaSetting;
			_canEditROIs = canEditROIs;
			_videoAction = videoButtonAction;
			_snapAction = snapButtonAction;
			_saveImageAction = saveImageButtonAction;

			// From here on, ROIs added to or removed from the setting reach
			// MpaSetting_CollectionChanged.
			_imageSetting.CollectionChanged += MpaSetting_CollectionChanged;

			ShowOriginCommand = new ButtonCommand("ShowOrigin", OnShowOriginCommandExecuted);
			ShowFitCommand = new ButtonCommand("ShowFit", OnShowFitCommandExecuted);
			ShowCrossCommand = new ButtonCommand("ShowCross", OnShowCrossCommandExecuted);
			ShowFullScreenCommand = new ButtonCommand("ShowFullScreen", OnShowFullScreenCommandExecuted);

			VideoCommand = new ButtonCommand("Video", OnVideoCommandExecuted);
			SnapCommand = new ButtonCommand("Snap", OnSnapCommandExecuted);
			SaveCommand = new ButtonCommand("SaveImage", OnSaveImageCommandExecuted);

			ROIVMs.Clear();
			ResultGraphicsVMs.Clear();
			_geometryGroupType.Clear();
			_geometryVMCache.Clear();
			_geometryLabelItemVMMap.Clear();
			// Labels are built while _image is still null, so Calculate returns NaN for them. The
			// Image assignment that follows measures them again against the setting's image.
			AddLabelVM(mpaSetting.LocationROIs, ROIGroupType.Location);
			AddLabelVM(mpaSetting.GrayscaleROIs, ROIGroupType.GrayScale);
			AddLabelVM(mpaSetting.SharpnessROIs, ROIGroupType.Sharpness);
			AddLabelVM(mpaSetting.SimilarityROIs, ROIGroupType.Similarity);
			Image = mpaSetting.Image;
		}

		/// <summary>
		/// StepType.None hides everything; each other listed step shows only ROIs of its groups,
		/// together with their labels, in both collections. Unlisted steps leave visibility as it
		/// is.
		/// </summary>
		public void UpdateStep(StepType stepType)
		{
			switch (stepType)
			{
				case StepType.None:
					foreach (var roi in ROIVMs)
					{
						roi.IsShow = false;	
					}
					foreach (var roi in ResultGraphicsVMs)
					{
						roi.IsShow = false;
					}
					break;
				case StepType.View:
					SetROIDisplay(ROIVMs, _viewROIGroupTypes);
					SetROIDisplay(ResultGraphicsVMs, _viewROIGroupTypes);
					break;
				case StepType.Focus:
					SetROIDisplay(ROIVMs, _sharpnessROIGroupTypes);
					SetROIDisplay(ResultGraphicsVMs, _sharpnessROIGroupTypes);
					break;
				case StepType.Brightness:
					SetROIDisplay(ROIVMs, _grayScaleROIGroupTypes);
					SetROIDisplay(ResultGraphicsVMs, _grayScaleROIGroupTypes);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Exactly the VM whose ID matches is selected in both collections and all others are
		/// cleared, so passing Guid.Empty or an unknown ID deselects all of them.
		/// </summary>
		public void SetSelected(Guid roiID)
		{
			SetSelected(ROIVMs, roiID);
			SetSelected(ResultGraphicsVMs, roiID);
		}

		private void SetSelected(System.Collections.ObjectModel.ObservableCollection<VPGeometryViewModel> rois, Guid selectedID)
		{
			foreach (var vm in rois)
			{
				if (selectedID == vm.ID) vm.IsSelected = true;
				else vm.IsSelected = false;
			}
		}

		public VPGeometryViewModel GetROIVM(Guid id)
		{
			return ROIVMs.FirstOrDefault(x => x.ID == id);
		}

		/// <summary>
		/// Only ROIVMs are deselected before the given VM is selected and SelectedROIChanged is
		/// raised; result graphics keep their selection state.
		/// </summary>
		public void SelectROI(VPGeometryViewModel vm)
		{
			foreach (var viewModel in ROIVMs)
			{
				viewModel.IsSelected = false;
			}

			vm.IsSelected = true;
			this.SelectedROIChanged?.Invoke(vm);
		}

		/// <summary>
		/// The VM with the same ID is skipped rather than cleared, so it does not flicker off
		/// before being selected again and announced through SelectedResultGraphicChanged.
		/// </summary>
		public void SelectResultGraphic(VPGeometryViewModel vm)
		{
			foreach (var resultGraphicsVMViewModel in ResultGraphicsVMs)
			{
				if (resultGraphicsVMViewModel.ID == vm.ID) continue;
				else resultGraphicsVMViewModel.IsSelected = false;
			}

			vm.IsSelected = true;
			this.SelectedResultGraphicChanged?.Invoke(vm);
		}

		/// <summary>
		/// The removal is only passed on to the setting; the local VMs and map entries go away in
		/// MpaSetting_CollectionChanged when the setting reports it. A geometry with no recorded
		/// group is removed as Location.
		/// </summary>
		public void RemoveROI(VPGeometryViewModel vm)
		{
			if (_geometryGroupType.ContainsKey(vm.Geometry.ID))
			{
				_imageSetting.RemoveROI(vm.Geometry, _geometryGroupType[vm.Geometry.ID]);
			}
			else
			{
				_imageSetting.RemoveROI(vm.Geometry, ROIGroupType.Location);
			}
		}

		/// <summary>
		/// Re-measures one ROI after an edit and applies the same tolerance rule and colours as the
		/// Image setter. A ROI with no label entry throws KeyNotFoundException, which the empty
		/// catch swallows, so nothing changes for it.
		/// </summary>
		public void RefreshLabel(VPGeometryViewModel vm)
		{
			try
			{
				lock (_geometryLabelItemVMMap)
				{
					var value = Calculate(_image, _geometryGroupType[vm.Geometry.ID], _geometryVMCache[vm.Geometry.ID].Geometry);
					_geometryLabelItemVMMap[vm.Geometry.ID].LabelVM.Text = $"{value}";

					var regionNo = _geometryLabelItemVMMap[vm.Geometry.ID].RegionNoLabelVM.Text;

					// The same tolerances as in the Image setter are checked here.
					if ((_geometryGroupType[vm.Geometry.ID] == ROIGroupType.GrayScale && GrayscaleTolerance.ContainsKey(regionNo) && (value > GrayscaleTolerance[regionNo].Upper || value < GrayscaleTolerance[regionNo].Lower))
						|| (_geometryGroupType[vm.Geometry.ID] == ROIGroupType.Sharpness && SharpnessTolerance.ContainsKey(regionNo) && (value > SharpnessTolerance[regionNo].Upper || value < SharpnessTolerance[regionNo].Lower))
						|| (_geometryGroupType[vm.Geometry.ID] == ROIGroupType.Similarity && SimilarityTolerance.ContainsKey(regionNo) && (value > SimilarityTolerance[regionNo].Upper || value < SimilarityTolerance[regionNo].Lower)))
					{
						_geometryLabelItemVMMap[vm.Geometry.ID].LabelVM.Color = "#ffff0000";
						ControlResult[_geometryGroupType[vm.Geometry.ID]] = false;
					}
					else
					{
						_geometryLabelItemVMMap[vm.Geometry.ID].LabelVM.Color = "#ff00ff00";
					}
				}

				// Raising Image makes bindings re-read the image even though _image itself is
				// unchanged.
				RaisePropertyChanged("Image");
			}
			catch
			{
			}

		}

		/// <summary>
		/// InnerClean unsubscribes from the old setting, replaces the collections and sets _image
		/// to null. Because Image is not reassigned here, every new label is measured as NaN until
		/// the next Image assignment.
		/// </summary>
		public void RefreshROIs(MPAImageViewSetting mpaSetting, bool canEditROIs = false)
		{
			lock (_geometryLabelItemVMMap)
			{
				// Running under the same lock as the collection handler, so a change arriving from
				// the old setting cannot interleave with the rebuild.
				InnerClean();
				_imageSetting = mpaSetting;
				_canEditROIs = canEditROIs;

				_imageSetting.CollectionChanged += MpaSetting_CollectionChanged;

				ROIVMs.Clear();
				ResultGraphicsVMs.Clear();
				_geometryGroupType.Clear();
				_geometryVMCache.Clear();
				_geometryLabelItemVMMap.Clear();
				AddLabelVM(mpaSetting.LocationROIs, ROIGroupType.Location);
				AddLabelVM(mpaSetting.GrayscaleROIs, ROIGroupType.GrayScale);
				AddLabelVM(mpaSetting.SharpnessROIs, ROIGroupType.Sharpness);
				AddLabelVM(mpaSetting.SimilarityROIs, ROIGroupType.Similarity);
				Notify();
			}
		}

		public void Notify()
		{
			RaisePropertyChanged("Image");
			RaisePropertyChanged("ResultGraphicsVMs");
			RaisePropertyChanged("ROIVMs");
		}

		/// <summary>
		/// Added geometries go through AddLabelVM with the reported group. For removed ones the
		/// geometry VM is taken from whichever collection AddLabelVM used, its labels come out of
		/// ResultGraphicsVMs, and all three map entries are dropped, with the VMs' Clean called on
		/// the way.
		/// </summary>
		private void MpaSetting_CollectionChanged(MPAImageViewSetting setting, ROIGroupType groupType, List<VPGeometry> added, List<VPGeometry> removed)
		{
			lock (_geometryLabelItemVMMap)
			{
				if (added != null)
				{
					AddLabelVM(added, groupType);
				}

				if (removed != null)
				{
					foreach (var item in removed)
					{
						// Which collection to search must match _canEditROIs at the time the ROI
						// was added, because that flag decided where AddLabelVM put it.
						if (_canEditROIs)
						{
							var vm = ROIVMs.FirstOrDefault(p => p.ID == item.ID);
							if (vm != null)
							{
								UnregisterROIVMEvent(vm);
								ROIVMs.Remove(vm);
							}
						}
						else
						{
							var vm = ResultGraphicsVMs.FirstOrDefault(p => p.ID == item.ID);
							if (vm != null)
							{
								UnregisterROIVMEvent(vm);
								ResultGraphicsVMs.Remove(vm);
							}
						}

						if (_geometryLabelItemVMMap.ContainsKey(item.ID))
						{
							var labelItem = _geometryLabelItemVMMap[item.ID];
							ResultGraphicsVMs.Remove(labelItem.LabelVM);
							ResultGraphicsVMs.Remove(labelItem.RegionNoLabelVM);
							_geometryLabelItemVMMap.Remove(item.ID);
							labelItem.Clean();
						}

						if (_geometryGroupType.ContainsKey(item.ID))
						{
							_geometryGroupType.Remove(item.ID);
						}

						if (_geometryVMCache.ContainsKey(item.ID))
						{
							var vm = _geometryVMCache[item.ID];
							_geometryVMCache.Remove(item.ID);
							vm.Clean();
						}
					}
				}
			}
		}

		/// <summary>
		/// The collections are replaced instead of cleared, so the setters raise ROIVMs and
		/// ResultGraphicsVMs change notifications. Each old VM, label VMs included, is unsubscribed
		/// and cleaned first.
		/// </summary>
		private void InnerClean()
		{
			if (_imageSetting != null)
			{
				_imageSetting.CollectionChanged -= MpaSetting_CollectionChanged;
			}

			foreach (var vm in ROIVMs)
			{
				UnregisterROIVMEvent(vm);
				vm.Clean();
			}
			ROIVMs = new System.Collections.ObjectModel.ObservableCollection<VPGeometryViewModel>();

			foreach (var vm in ResultGraphicsVMs)
			{
				UnregisterROIVMEvent(vm);
				vm.Clean();
			}
			ResultGraphicsVMs = new System.Collections.ObjectModel.ObservableCollection<VPGeometryViewModel>();

			_geometryLabelItemVMMap.Clear();
			_geometryGroupType.Clear();
			_geometryVMCache.Clear();

			_image = null;

			// Once this is null the Image setter throws on _imageSetting.Image; that exception is
			// caught and logged, and Calculate would also throw for Similarity ROIs.
			_imageSetting = null;
		}

		protected override void OnClean()
		{
			InnerClean();
			base.OnClean();
		}

		/// <summary>
		/// Builds the visible ID set from the group map and then adds the IDs of the matching label
		/// VMs. For example, for Sharpness with ROI A in that group, A, A's value label and A's
		/// number label are shown, and every other VM in the collection is hidden.
		/// </summary>
		private void SetROIDisplay(System.Collections.ObjectModel.ObservableCollection<VPGeometryViewModel> viewModels, IList<ROIGroupType> groupTypes)
		{
			List<Guid> shouldShown = new List<Guid>();
			foreach (var item in _geometryGroupType)
			{
				if (groupTypes.Contains(item.Value))
				{
					shouldShown.Add(item.Key);
				}
			}

			List<Guid> guids = new List<Guid>(shouldShown);

			foreach (var item in _geometryLabelItemVMMap)
			{
				if (shouldShown.Contains(item.Key))
				{
					guids.Add(item.Value.LabelVM.ID);
					guids.Add(item.Value.RegionNoLabelVM.ID);
				}
			}

			foreach (var vm in viewModels)
			{
				if (guids.Contains(vm.ID))
				{
					vm.IsShow = true;
				}
				else
				{
					vm.IsShow = false;
				}
			}
		}

		private void OnShowFitCommandExecuted(object obj)
		{
			ZoomMode = ZoomMode.Fill;
		}

		private void OnShowOriginCommandExecuted(object obj)
		{
			ZoomMode = ZoomMode.Original;
		}

		private void OnShowCrossCommandExecuted(object obj)
		{
		}

		private void OnShowFullScreenCommandExecuted(object obj)
		{
			var windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();
			windowPopupService?.ShowDialogWindow(WindowType.MPAPreviewWindow, this);
		}

		private void OnSaveImageCommandExecuted(object obj)
		{
			_saveImageAction?.Invoke();
		}

		private void OnSnapCommandExecuted(object obj)
		{
			_snapAction?.Invoke();
		}

		/// <summary>
		/// The callback receives the requested state and returns whether it took effect; only on
		/// true does IsVideoOn flip. The notification is raised even when nothing changed, so a
		/// toggle control that flipped itself re-reads the real state.
		/// </summary>
		private void OnVideoCommandExecuted(object obj)
		{
			if (_videoAction == null)
			{
				IsVideoOn = false;
			}
			else
			{
				if (_videoAction(!IsVideoOn))
				{
					IsVideoOn = !IsVideoOn;
				}
			}
			RaisePropertyChanged("IsVideoOn");
		}

		/// <summary>
		/// Removing the handler first means a VM registered twice still calls the handler once.
		/// </summary>
		private void RegisterROIVMEvent(VPGeometryViewModel vm)
		{
			UnregisterROIVMEvent(vm);
			vm.GeometryViewModelChanged += ROIVm_GeometryViewModelChanged;
		}

		private void UnregisterROIVMEvent(VPGeometryViewModel vm)
		{
			vm.GeometryViewModelChanged -= ROIVm_GeometryViewModelChanged;
		}

		/// <summary>
		/// Only pose changes of ROIs with labels move their labels; geometry VMs of other shapes
		/// are ignored. Removing and re-adding the two labels makes ResultGraphicsVMs raise
		/// CollectionChanged for them.
		/// </summary>
		private void ROIVm_GeometryViewModelChanged(VPGeometryViewModel sender, VPGemoetryChangeMode mode)
		{
			if (mode == VPGemoetryChangeMode.Pose && _geometryLabelItemVMMap.ContainsKey(sender.Geometry.ID))
			{
				var rect = sender as VPRectAffineViewModel;
				if (rect != null)
				{
					var oldLabelVM = _geometryLabelItemVMMap[rect.Geometry.ID].LabelVM;
					var oldNOLabelVM = _geometryLabelItemVMMap[rect.Geometry.ID].RegionNoLabelVM;

					ResultGraphicsVMs.Remove(oldLabelVM);
					ResultGraphicsVMs.Remove(oldNOLabelVM);

					oldLabelVM.X = rect.CenterX;
					oldLabelVM.Y = rect.CenterY;

					// The number label goes to the corner at half the width and height back from
					// the centre: a centre at (100, 60) with width 40 and height 20 puts it at
					// (80, 50).
					oldNOLabelVM.X = rect.CenterX - rect.Width / 2;
					oldNOLabelVM.Y = rect.CenterY - rect.Height / 2;

					ResultGraphicsVMs.Add(oldLabelVM);
					ResultGraphicsVMs.Add(oldNOLabelVM);
				}
				else
				{
					var circle = sender as VPCircleViewModel;
					if (circle != null)
					{
						var labelVM = _geometryLabelItemVMMap[circle.Geometry.ID].LabelVM;
						var noLabelVM = _geometryLabelItemVMMap[circle.Geometry.ID].RegionNoLabelVM;

						ResultGraphicsVMs.Remove(labelVM);
						ResultGraphicsVMs.Remove(noLabelVM);

						labelVM.X = circle.CenterX;
						labelVM.Y = circle.CenterY;

						noLabelVM.X = circle.CenterX;
						// On a circle the number label sits one radius from the centre along Y, on
						// the centre's X.
						noLabelVM.Y = circle.CenterY - circle.Radius;

						ResultGraphicsVMs.Add(labelVM);
						ResultGraphicsVMs.Add(noLabelVM);
					}
				}
			}
		}

		/// <summary>
		/// Null entries are skipped. A repeated ID replaces its label item, group and cached VM,
		/// but the previously added VMs stay in the collections beside the new ones.
		/// </summary>
		private void AddLabelVM(List<VPGeometry> rois, ROIGroupType groupType)
		{
			foreach (var roi in rois)
			{
				if (roi == null) continue;

				var vm = VPGeometryViewModelFactory.CreateViewModel(roi);
				RegisterROIVMEvent(vm);

				// Without a label item the ROI is still shown and has its group recorded, but it
				// gets no labels and is skipped by measurement in the Image setter.
				var item = _imageSetting.GetLabeItem(roi.ID);

				if (item != null)
				{
					if (_geometryLabelItemVMMap.ContainsKey(roi.ID))
					{
						_geometryLabelItemVMMap[roi.ID] = new LabelItemViewModel(item);
					}
					else
					{
						_geometryLabelItemVMMap.Add(roi.ID, new LabelItemViewModel(item));
					}

					_geometryLabelItemVMMap[roi.ID].LabelVM.Text = $"{Calculate(Image, groupType, roi)}";

					ResultGraphicsVMs.Add(_geometryLabelItemVMMap[roi.ID].LabelVM);
					ResultGraphicsVMs.Add(_geometryLabelItemVMMap[roi.ID].RegionNoLabelVM);
				}

				if (_geometryGroupType.ContainsKey(roi.ID))
				{
					_geometryGroupType[roi.ID] = groupType;
				}
				else
				{
					_geometryGroupType.Add(roi.ID, groupType);
				}

				if (_canEditROIs)
				{
					ROIVMs.Add(vm);
				}
				else
				{
					ResultGraphicsVMs.Add(vm);
				}

				// 缓存本地VM
				if (_geometryVMCache.ContainsKey(vm.Geometry.ID))
				{
					_geometryVMCache[vm.Geometry.ID] = vm;
				}
				else
				{
					_geometryVMCache.Add(vm.Geometry.ID, vm);
				}
			}
		}

		/// <summary>
		/// Returns NaN when there is no image and for groups with no measurement, such as Location.
		/// A similarity ROI with no template image scores 1. Results are rounded to three decimals,
		/// so 0.12345 becomes 0.123, and NaN stays NaN.
		/// </summary>
		private double Calculate(IVPImage image, ROIGroupType groupType, VPGeometry roi)
		{
			if (image == null) return double.NaN;
			double value = double.NaN;
			if (groupType == ROIGroupType.GrayScale)
			{
				value = DALRENOHelper.CalculateMeanGrey(image, roi);
			}
			else if (groupType == ROIGroupType.Sharpness)
			{
				value = DALRENOHelper.CalculateSharpness(image, roi);
			}
			else if (groupType == ROIGroupType.Similarity)
			{
				var template = _imageSetting.TemplateImage;

				if (template == null)
				{
					value = 1;
				}
				else
				{
					value = DALRENOHelper.CalculateSimilarity(image, template, roi);
				}
			}

			return Math.Round(value, 3);
		}
	}
}
