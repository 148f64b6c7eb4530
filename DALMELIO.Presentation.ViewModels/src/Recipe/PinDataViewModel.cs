/*
 * Exposes one connector pin for editing. Each property reads and writes the wrapped IPinData and
 * raises a notification only when the value changes, while X and Y are wrapped once in the
 * constructor as their own SinglePinDataViewModel.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.Recipe
{
    public class PinDataViewModel : ViewModel
    {
        public PinDataViewModel(IPinData pinData)
        {
            PinData = pinData;
            XVM = new SinglePinDataViewModel(pinData.X);
            YVM = new SinglePinDataViewModel(pinData.Y);
        }

        public IPinData PinData { get; }

        public SinglePinDataViewModel XVM { get; }

        public SinglePinDataViewModel YVM { get; }

        /// <summary>
        /// Name is read-only, so it raises no notification.
        /// </summary>
        public string Name => PinData.Name;

        public int Index
        {
            get => PinData.Index;
            set
            {
                if (PinData.Index == value)
                    return;

                PinData.Index = value;
                RaisePropertyChanged("Index");
            }
        }

        public ConnectorCalcFunc CalcFunc
        {
            get => PinData.CalcFunc;
            set
            {
                if (PinData.CalcFunc == value)
                    return;

                PinData.CalcFunc = value;
                RaisePropertyChanged("CalcFunc");
                // Changing the calculation function makes both axis view models announce Tolerance
                // again, so bound tolerance displays are read again.
                XVM.NotifyToleranceChanged();
                YVM.NotifyToleranceChanged();
            }
        }

        public ConnectorToleranceMode ToleranceMode
        {
            get => PinData.ToleranceMode;
            set
            {
                if (PinData.ToleranceMode == value)
                    return;

                PinData.ToleranceMode = value;
                RaisePropertyChanged("ToleranceMode");
            }
        }

        protected override void OnClean()
        {
            // Both axis view models are cleaned before the base cleanup runs.
            XVM.Clean();
            YVM.Clean();
            base.OnClean();
        }
    }
}
