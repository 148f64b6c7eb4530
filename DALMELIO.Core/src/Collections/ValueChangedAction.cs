/*
 * Names the kind of change reported for a single value: added, removed or replaced.
 */
namespace DALMELIO.Core.Collections
{
    public enum ValueChangedAction
    {
        Added,
        Removed,
        Replaced
    }
}
