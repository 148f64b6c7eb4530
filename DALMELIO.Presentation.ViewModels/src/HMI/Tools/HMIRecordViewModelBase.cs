/*
 * Base for HMI record tools that passes the tool on to the thumbnail base and adds no state or
 * behaviour.
 */
using System.Collections.Concurrent;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.Presentation.ViewModels.HMI.Tools
{
    public class HMIRecordViewModelBase : HMIToolThumbnailViewModel
    {
        #region Constructors
        public HMIRecordViewModelBase(IHMITool tool) : base(tool)
        {
        }
        #endregion Constructors
    }
}
