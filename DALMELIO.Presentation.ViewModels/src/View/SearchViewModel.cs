/*
 * A base for collection view models that have a search text. Condition raises a change
 * notification only when the text really changes. IsMatchCondition accepts every object until a
 * subclass overrides it.
 */
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.View
{
    public class SearchViewModel<T> : CollectionViewModel<T>
    {
        private string _condition = string.Empty;

        public SearchViewModel(string name) : base(name)
        {

        }

        #region Property

        public string Condition
        {
            get => this._condition;
            set
            {
                if (this._condition != value)
                {
                    this._condition = value;
                    this.RaisePropertyChanged(nameof(this.Condition));
                }
            }
        }
        #endregion Property

        /// <summary>
        /// The default accepts every object; subclasses narrow this.
        /// </summary>
        public virtual bool IsMatchCondition(object obj)
        {
            return true;
        }
    }
}
