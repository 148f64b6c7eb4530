/*
 * An internal interface that updates a value from a string.
 */
namespace DALMELIO.Models.Base.ParamMetas
{
    interface IValueUpdater
    {
        void UpdateValue(string value);
    }
}
