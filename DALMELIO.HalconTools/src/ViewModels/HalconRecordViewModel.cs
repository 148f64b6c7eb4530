/*
 * Holds the record given to UpdateRecord as an IHalconRecord. Any other record becomes null, and
 * the change is raised either way.
 */
using DALMELIO.Core;
using DALMELIO.Presentation.ViewModels;

namespace DALMELIO.HalconTools.ViewModels
{
    public class HalconRecordViewModel : RecordViewModel
    {
        public IHalconRecord Record { get; private set; }

        public override void UpdateRecord(IRecord record)
        {
            Record = record as IHalconRecord;
            RaisePropertyChanged(nameof(Record));
        }
    }
}
