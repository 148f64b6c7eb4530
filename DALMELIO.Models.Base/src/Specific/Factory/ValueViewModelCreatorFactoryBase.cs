/*
 * Works like the type-keyed factory but is keyed by individual values of T. Each registered value
 * gets a view-model creator and a template-name selector, held in separate ValueFactoryBase
 * registries. Public methods forward to virtual On* hooks, and the protected Update methods
 * register into one registry without checks.
 */
using System;
using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific.Factory
{
    public class ValueViewModelCreatorFactoryBase<T, TV> : IValueViewModelCreatorFactory<T, TV>
    {
        private ValueFactoryBase<T, TV> _vmFactory;
        private ValueFactoryBase<T, string> _templateSelector;

        public ValueViewModelCreatorFactoryBase()
        {
            _vmFactory = new ValueFactoryBase<T, TV>();
            _templateSelector = new ValueFactoryBase<T, string>();
        }

        public TV CreateViewModel(T t)
        {
            return OnCreateViewModel(t);
        }

        public IList<T> GetAllRegisteredItems()
        {
            return OnGetAllRegisteredEnums();
        }

        public void RegisterViewModelCreator(T t, Func<T, TV> vmCreator, Func<T, string> templateSelector)
        {
            OnRegisterViewModelCreator(t, vmCreator, templateSelector);
        }

        public string SelectTemplate(T t)
        {
            return OnSelectTemplate(t);
        }

        /// <summary>
        /// Only the two functions are null-checked; the key itself is not.
        /// </summary>
        protected virtual void OnRegisterViewModelCreator(T t, Func<T, TV> vmCreator, Func<T, string> templateSelector)
        {
            if (vmCreator == null)
            {
                throw new ArgumentNullException("vmCreator");
            }

            if (templateSelector == null)
            {
                throw new ArgumentNullException("templateSelector");
            }

            UpdateVMCreator(t, vmCreator);
            UpdateTemplateSelector(t, templateSelector);
        }

        /// <summary>
        /// Lookup of t, and any failure for an unregistered value, are left to
        /// ValueFactoryBase.Create.
        /// </summary>
        protected virtual TV OnCreateViewModel(T t)
        {
            return _vmFactory.Create(t);
        }

        /// <summary>
        /// Reads the view-model registry only; the template registry is not consulted.
        /// </summary>
        protected virtual IList<T> OnGetAllRegisteredEnums()
        {
            return _vmFactory.GetAllRegisteredItems();
        }

        protected virtual string OnSelectTemplate(T t)
        {
            return _templateSelector.Create(t);
        }

        protected void UpdateVMCreator(T t, Func<T, TV> vmCreator)
        {
            _vmFactory.RegisterCreator(t, vmCreator);
        }

        protected void UpdateTemplateSelector(T t, Func<T, string> templateSelector)
        {
            _templateSelector.RegisterCreator(t, templateSelector);
        }
    }
}
