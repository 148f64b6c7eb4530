using System;

namespace DALMELIO.Models.Base.Specific.Factory
{
    /// <summary>
    /// Creates the view model of a model, and names its template, from creators registered by the
    /// model's type.
    /// </summary>
    public interface ITypeViewModelCreatorFactory<T, TV>
    {
        TV CreateViewModel(T model);

        /// <summary>
        /// Registers the creator of the view model of models of that type, and the name of its
        /// template.
        /// </summary>
        void RegisterViewModelCreator(Type modelType, Func<T, TV> vmCreator, Func<T, string> templateSelector = null);

        string SelectTemplate(T model);

        bool IsRegister(T model);
    }
}
