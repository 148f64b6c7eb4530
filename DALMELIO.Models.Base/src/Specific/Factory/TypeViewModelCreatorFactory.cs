/*
 * Maps model types to two functions: one that builds a view model for a model and one that picks a
 * template name for it. Each is kept in its own TypeFactoryBase registry. The public methods
 * forward to virtual On* hooks so subclasses can change lookup or registration. The protected
 * Update methods register into one registry at a time, without the null checks.
 */
using System;
using DALMELIO.Core;

namespace DALMELIO.Models.Base.Specific.Factory
{
    public class TypeViewModelCreatorFactory<T, TV> : ITypeViewModelCreatorFactory<T, TV>
    {
        /// <summary>
        /// Both registries are keyed by the same model Type.
        /// </summary>
        private TypeFactoryBase<T, TV> _vmCreators;
        private TypeFactoryBase<T, string> _templateSelectors;

        public TypeViewModelCreatorFactory()
        {
            _vmCreators = new TypeFactoryBase<T, TV>();
            _templateSelectors = new TypeFactoryBase<T, string>();
        }

        public TV CreateViewModel(T model)
        {
            return OnCreateViewModel(model);
        }

        public virtual void RegisterViewModelCreator(Type modelType, Func<T, TV> vmCreator, Func<T, string> templateSelector)
        {
            OnRegisterViewModelCreator(modelType, vmCreator, templateSelector);
        }

        public string SelectTemplate(T model)
        {
            return OnSelectTemplate(model);
        }

        protected virtual TV OnCreateViewModel(T model)
        {
            return _vmCreators.Create(model);
        }

        /// <summary>
        /// All three arguments must be non-null; the view-model creator is registered before the
        /// template selector.
        /// </summary>
        protected virtual void OnRegisterViewModelCreator(Type modelType, Func<T, TV> vmCreator, Func<T, string> templateSelector)
        {
            if (modelType == null)
            {
                throw new ArgumentNullException("modelType");
            }

            if (vmCreator == null)
            {
                throw new ArgumentNullException("vmCreator");
            }

            if (templateSelector == null)
            {
                throw new ArgumentNullException("templateSelector");
            }

            UpdateVMCreator(modelType, vmCreator);
            UpdateTemplateSelector(modelType, templateSelector);
        }

        protected virtual string OnSelectTemplate(T model)
        {
            return _templateSelectors.Create(model);
        }

        protected void UpdateVMCreator(Type modelType, Func<T, TV> vmCreator)
        {
            _vmCreators.RegisterCreator(modelType, vmCreator);
        }

        protected void UpdateTemplateSelector(Type modelType, Func<T, string> templateSelector)
        {
            _templateSelectors.RegisterCreator(modelType, templateSelector);
        }

        /// <summary>
        /// Checks only the view-model registry, by the model's runtime type; a null model throws.
        /// </summary>
        public bool IsRegister(T model)
        {
            return _vmCreators.IsRegistered(model.GetType());
        }
    }
}
