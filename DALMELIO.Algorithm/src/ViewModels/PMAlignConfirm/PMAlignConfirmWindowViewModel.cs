using System;
using System.Linq;
using DALMELIO.Algorithm.Models.PMAlignConfirm;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.PMAlignConfirm
{
    /// <summary>
    /// The operator's confirmation of a PMAlign search that found no usable match: the confirm
    /// record shows the image with the model's origin, which the operator moves onto the part and
    /// confirms, or cancels. X, Y and Rotation are the origin's values.
    /// </summary>
    public class PMAlignConfirmWindowViewModel : ViewModel
    {
        private readonly RefCoordinate _origin;

        public PMAlignConfirmWindowViewModel(AtomPMAlignConfirm atom, VPRecord record)
        {
            RecordVM = new VPRecordViewModel(atom, record);
            _origin = record.ROIs.OfType<RefCoordinate>().First();
            ConfirmCommand = new ButtonCommand("Confirm", o => Close(true));
            CancelCommand = new ButtonCommand("Cancel", o => Close(false));
        }

        public VPRecordViewModel RecordVM { get; }

        public ButtonCommand ConfirmCommand { get; }

        public ButtonCommand CancelCommand { get; }

        public bool IsConfirmed { get; private set; }

        public double X => Convert.ToDouble(_origin.X.CustomValue);

        public double Y => Convert.ToDouble(_origin.Y.CustomValue);

        public double Rotation => Convert.ToDouble(_origin.Rotation.CustomValue);

        private void Close(bool confirmed)
        {
            IsConfirmed = confirmed;
            ServiceManager.Instance.GetService<IWindowPopupService>().CloseWindow(WindowType.PMAlignConfirmWindow);
        }

        protected override void OnClean()
        {
            RecordVM.Clean();
            base.OnClean();
        }
    }
}
