using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool
{
    /// <summary>
    /// One parameter row of a string, collection or logical operation; the three
    /// ParameterItemViewModelBase classes implement it.
    /// </summary>
    public interface IParameterItemViewModel : ISequence
    {
        IParameterItem ParameterItem { get; }

        void UpdateRef();

        void RaiseSequence();
    }
}
