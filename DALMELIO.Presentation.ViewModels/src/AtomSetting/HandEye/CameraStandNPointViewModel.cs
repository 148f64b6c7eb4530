/*
 * Holds one camera stand's name together with its list of point pairs. Both are plain
 * auto-properties, so replacing them raises no change notification, and Points starts empty.
 */
using System;
using System.Collections.ObjectModel;
using DALMELIO.Core;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
	public class CameraStandNPointViewModel
		: ViewModel
	{
		public String CameraStandName { get; set; }

		public ObservableCollection<NPointPair> Points { get; set; } = new ObservableCollection<NPointPair>();
	}
}
