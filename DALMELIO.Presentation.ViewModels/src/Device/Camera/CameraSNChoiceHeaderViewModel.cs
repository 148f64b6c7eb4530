/*
 * Keeps a camera choice list in step with the cameras found. UpdateCameraInfos rebuilds the items
 * only when the serial numbers, or the IPs of GigE cameras, differ in count, order or value. It
 * reports whether a rebuild happened. Selection is then set by serial number.
 */
using System.Linq;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Presentation.ViewModels.Device.Camera
{
	public class CameraSNChoiceHeaderViewModel : ElementChoiceHeaderViewModelNoTranslation
	{
		public CameraSNChoiceHeaderViewModel(string description) : base(description)
		{
		}

		public bool UpdateCameraInfos(IVPCameraInfo[] cameraInfos)
		{
			var updated = false;
			// The current items are compared after keeping only those whose value is a camera
			// info. A null Items always forces a rebuild.
			if (Items == null || !CompareSnList(Items.Select(x => x.GetValue()).OfType<IVPCameraInfo>().ToArray(), cameraInfos))
			{
				var itemsInfo = cameraInfos.Select(x => new VpCameraInfoElementViewModel(x)).OfType<ElementViewModelBase>()
					.ToArray();
				UpdateItems(itemsInfo);
				updated = true;
			}
			return updated;
		}

		/// <summary>
		/// The comparison is by position, so the same cameras in a different order count as
		/// different. The IP is only checked when both entries at an index are GigE cameras, so a
		/// mismatch in camera type alone does not fail it.
		/// </summary>
		private bool CompareSnList(IVPCameraInfo[] left, IVPCameraInfo[] right)
		{
			if (left.Length != right.Length)
			{
				return false;
			}
			for (int i = 0; i < left.Length; i++)
			{
				if (left[i].SN != right[i].SN)
				{
					return false;
				}

				if (left[i] is IGigECameraInfo leftIp)
				{
					if (right[i] is IGigECameraInfo rightIp && leftIp.IP != rightIp.IP)
					{
						return false;
					}
				}
			}

			return true;
		}

		public void SelectedCameraItem(IVPCameraInfo cameraInfo)
		{
			SelectedCameraItem(cameraInfo.SN);
		}

		public void SelectedCameraItem(string sn)
		{
			if (Items == null)
				return;
			// This picks the first item whose serial matches. If none matches, SelectedItem
			// becomes null.
			var item = Items.FirstOrDefault(x => (x.GetValue() as IVPCameraInfo)?.SN == sn);
			SelectedItem = item;
		}
	}
}
