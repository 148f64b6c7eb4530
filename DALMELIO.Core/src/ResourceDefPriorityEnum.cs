/*
 * Lists resource definition priorities by value, from Root (0) to UserDefined (60), with Notset at
 * -1.
 */
namespace DALMELIO.Core
{
    public enum ResourceDefPriorityEnum
    {
        Notset = -1,
        Root = 0,
        FactoryDefault = 40,
        PackageDefault = 45,
        OemDefault = 50,
        UserDefined = 60,
    }
}
