/*
 * Wraps one ICTAnalysisInfo entry for binding. Every property reads and writes straight through to
 * the wrapped object and raises a change notification only when the new value differs from the
 * stored one.
 */
using System.Collections.Generic;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.ViewModels.CTAnalysis
{
    public class CTAnalysisInfoViewModel : ViewModel
    {
        /// <summary>
        /// The wrapped object owns all state, so a change made to it directly rather than through
        /// these setters raises no notification.
        /// </summary>
        private ICTAnalysisInfo _cTAnalysisInfo;
        public CTAnalysisInfoViewModel(ICTAnalysisInfo cTAnalysisInfo)
        {
            _cTAnalysisInfo = cTAnalysisInfo;
        }

        public string Name
        {
            get { return _cTAnalysisInfo.Name; }
            set
            {
                if (_cTAnalysisInfo.Name != value)
                {
                    _cTAnalysisInfo.Name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }
        public double TimeUsed
        {
            get { return _cTAnalysisInfo.TimeUsed; }
            set
            {
                if (_cTAnalysisInfo.TimeUsed != value)
                {
                    _cTAnalysisInfo.TimeUsed = value;
                    RaisePropertyChanged(nameof(TimeUsed));
                }
            }
        }
        public bool Selected
        {
            get { return _cTAnalysisInfo.Selected; }
            set
            {
                if (_cTAnalysisInfo.Selected != value)
                {
                    _cTAnalysisInfo.Selected = value;
                    RaisePropertyChanged(nameof(Selected));
                }
            }
        }
        /// <summary>
        /// The check compares list references, so assigning the same list instance raises nothing;
        /// children are exposed as raw ICTAnalysisInfo objects, not wrapped view models.
        /// </summary>
        public IList<ICTAnalysisInfo> Children
        {
            get { return _cTAnalysisInfo.Children; }
            set
            {
                if (_cTAnalysisInfo.Children != value)
                {
                    _cTAnalysisInfo.Children = value;
                    RaisePropertyChanged(nameof(Children));
                }
            }
        }
    }
}
