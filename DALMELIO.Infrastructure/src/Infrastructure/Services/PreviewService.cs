using System;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.Infrastructure.Services
{
    /// <summary>
    /// The preview view models by preview type, which plugins register, and the notice that the
    /// solution has closed, on which the previews clear what they show.
    /// </summary>
    public class PreviewService : ValueViewModelCreatorFactoryBase<PreviewType, IPreviewViewModel>, IPreviewService
    {
        public event EventHandler ZalnovioClosed;

        public void NotifyZalnovioClosed()
        {
            ZalnovioClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
