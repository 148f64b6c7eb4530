/*
 * Holds a selectable list of 3D camera entries, each shown by its IP string. UpdateCameraInfos
 * replaces the list only when the incoming IP sequence differs from the current one, and reports
 * whether it did. SelectedCameraItem then picks an entry by matching IP.
 */
using System.Linq;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Presentation.ViewModels.Device.Camera3D
{
    public class VpCamera3DInfoElementViewModel: ElementViewModel<IVPCamera3DInfo>
    {
        /// <summary>
        /// Wraps one camera info as the item's value and uses its IP string as the visible
        /// description.
        /// </summary>
        public VpCamera3DInfoElementViewModel(IVPCamera3DInfo cameraInfo)
        {
            this.Value = cameraInfo;
            var ip = cameraInfo.IP;
            this.Description = ip;
        }
    }

    public class Camera3DChoiceHeaderViewModel : ChoiceHeaderViewModel<VpCamera3DInfoElementViewModel>
    {
        public Camera3DChoiceHeaderViewModel(string description) : base(description)
        {
            this.IsNeedTranslateItem = false;
        }

        /// <summary>
        /// Returns true only when the items were replaced. Example: current IPs [A, B] with
        /// incoming [A, B] return false, while incoming [B, A] or [A] rebuild and return true.
        /// </summary>
        public bool UpdateCameraInfos(IVPCamera3DInfo[] cameraInfos)
        {
            var needUpdateUI = false;
            if (Items == null
                || !CompareIpList(Items.Select(x=>x.GetValue()).OfType<IVPCamera3DInfo>().ToArray(),cameraInfos))
            {
                var arrCamera3DInfo = cameraInfos.Select(x => new VpCamera3DInfoElementViewModel(x)).ToArray();
                UpdateItems(arrCamera3DInfo);
                needUpdateUI = true;
            }
            return needUpdateUI;
        }

        /// <summary>
        /// Compares by IP string only and in order, so other camera fields are ignored.
        /// </summary>
        private bool CompareIpList(IVPCamera3DInfo[] left, IVPCamera3DInfo[] right)
        {
            if (left.Length != right.Length)
            {
                return false;
            }

            for (int i = 0; i < left.Length; i++)
            {
                if (left[i].IP != right[i].IP)
                {
                    return false;
                }
            }

            return true;
        }

        public void SelectedCameraItem(IVPCamera3DInfo cameraInfo)
        {
            SelectedCameraItem(cameraInfo.IP);
        }

        /// <summary>
        /// Selects the first entry with an equal IP. When none matches, SelectedItem is set to
        /// null.
        /// </summary>
        public void SelectedCameraItem(string ip)
        {
            if (Items == null)
            {
                return;
            }
            var item = Items.FirstOrDefault(x => (x.GetValue() as IVPCamera3DInfo)?.IP == ip);
            SelectedItem = item;
        }
    }
}
