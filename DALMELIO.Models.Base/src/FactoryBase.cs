/*
 * Abstract base for factories that turn an input of type T into a TV through Create.
 */
namespace DALMELIO.Models.Base
{
    public abstract class FactoryBase<T, TV> : IFactory<T, TV>
    {
        public abstract TV Create(T t);
    }
}
