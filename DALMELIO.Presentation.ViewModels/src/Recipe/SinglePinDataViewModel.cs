/*
 * Exposes one axis of a pin. Standard and Tolerance pass straight through to ISinglePinData, while
 * CompensationK and CompensationB are the first and second fields of its comma-separated
 * Compensation text. Each setter writes only when the value differs and then raises its own change
 * notification.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.ViewModels;
using System.Globalization;

namespace DALMELIO.Presentation.ViewModels.Recipe
{
    public class SinglePinDataViewModel : ViewModel
    {
        public SinglePinDataViewModel(ISinglePinData singlePinData)
        {
            SinglePinData = singlePinData;
        }

        public ISinglePinData SinglePinData { get; }

        public double Standard
        {
            get => SinglePinData.Standard;
            set
            {
                if (SinglePinData.Standard == value)
                    return;

                SinglePinData.Standard = value;
                RaisePropertyChanged("Standard");
            }
        }

        public double Tolerance
        {
            get => SinglePinData.Tolerance;
            set
            {
                if (SinglePinData.Tolerance == value)
                    return;

                SinglePinData.Tolerance = value;
                RaisePropertyChanged("Tolerance");
            }
        }

        public double CompensationK
        {
            // Parses and writes with the invariant culture, so the text round-trips under any
            // culture and the "K,B" split is not broken by a comma decimal separator.
            get => double.Parse(SinglePinData.Compensation.Split(',')[0], CultureInfo.InvariantCulture);
            set
            {
                // Only field 0 is rewritten and the other fields are joined back unchanged; with a
                // Compensation of "1,0", setting K to 1.5 stores "1.5,0".
                var words = SinglePinData.Compensation.Split(',');
                if (double.Parse(words[0], CultureInfo.InvariantCulture) == value)
                    return;

                words[0] = value.ToString(CultureInfo.InvariantCulture);
                SinglePinData.Compensation = string.Join(",", words);
                RaisePropertyChanged("CompensationK");
            }
        }

        public double CompensationB
        {
            // Compensation must contain a comma, because without one field 1 is missing and
            // reading or setting B throws IndexOutOfRangeException.
            get => double.Parse(SinglePinData.Compensation.Split(',')[1], CultureInfo.InvariantCulture);
            set
            {
                var words = SinglePinData.Compensation.Split(',');
                if (double.Parse(words[1], CultureInfo.InvariantCulture) == value)
                    return;

                words[1] = value.ToString(CultureInfo.InvariantCulture);
                SinglePinData.Compensation = string.Join(",", words);
                RaisePropertyChanged("CompensationB");
            }
        }

        /// <summary>
        /// Raises Tolerance without changing any value; PinDataViewModel calls this when a pin's
        /// calculation function changes.
        /// </summary>
        public void NotifyToleranceChanged()
        {
            RaisePropertyChanged("Tolerance");
        }
    }
}
