using System;
using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific.Factory
{
    /// <summary>
    /// Creates the view model of a value, and names its template, from creators registered by the
    /// value itself, such as an enum member.
    /// </summary>
    public interface IValueViewModelCreatorFactory<T, TV>
    {
        TV CreateViewModel(T t);

        IList<T> GetAllRegisteredItems();

        void RegisterViewModelCreator(T t, Func<T, TV> vmCreator, Func<T, string> templateSelector);

        string SelectTemplate(T t);
    }
}
