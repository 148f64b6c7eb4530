namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    using DALMELIO.Models.Base.Specific.Procedure;

    /// <summary>
    /// 原子参数编辑视图模型.
    /// </summary>
    public class AtomSettingSnapUniversalViewModel : AtomSettingSnapViewModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AtomSettingSnapUniversalViewModel"/> class.
        /// </summary>
        /// <param name="atom">原子</param>
        public AtomSettingSnapUniversalViewModel(IAtom atom)
            : base(atom)
        {
        }

        #endregion
    }
}
