/*
 * Lists the three icon states: normal, highlighted and disabled.
 */
namespace DALMELIO.Infrastructure.Enums
{
    public enum IconStateEnums
    {
        Normal,
        Highlight,
        Disabled,
    }
}
