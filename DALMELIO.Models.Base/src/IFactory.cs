/*
 * A factory that turns a T into a TV.
 */
namespace DALMELIO.Models.Base
{
    public interface IFactory<T, TV>
    {
        TV Create(T t);
    }
}
