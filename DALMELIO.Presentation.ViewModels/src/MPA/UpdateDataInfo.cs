/*
 * Carries one data change, with its kind, a name and an untyped value, to UpdateData subscribers.
 */
using DALMELIO.Models.Base.Specific.MPA;

namespace DALMELIO.Presentation.ViewModels.MPA
{
    public class UpdateDataInfo
    {
        public MPAUpdateDataType UpdateDataType { get; set; }
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
