using DALMELIO.Core.Collections;

namespace DALMELIO.Infrastructure.ViewModels.RedefineViewModels
{
    /// <summary>
    /// Name is kept apart from Description. The public constructor uses the name as the description
    /// and creates the object enabled.
    /// </summary>
    public class NamedViewModel : ViewModel, INamedObject<string>
    {
        #region Property

        /// <summary>
        /// VM名稱，會顯示在版面上的UI左方Label名稱
        /// </summary>
        public string Name { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="NamedViewModel" /> class.
        /// </summary>
        /// <param name="name">VM名稱，會顯示在版面上的UI左方Label名稱</param>
        public NamedViewModel(string name)
            : base(name, true)
        {
            Name = name;
        }

        /// <summary>
        /// Lets subclasses give a description different from the name and choose the initial
        /// enabled state.
        /// </summary>
        protected NamedViewModel(string name, string description, bool isEnabled) : base(description, isEnabled)
        {
            Name = name;
        }

        /// <summary>
        /// 更新名稱
        /// </summary>
        /// <param name="name">VM名稱，會顯示在版面上的UI左方Label名稱</param>
        public void UpdateName(string name)
        {
            Name = name;
        }

        #endregion
    }
}
