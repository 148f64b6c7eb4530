/*
 * Empty internal class with no members.
 */
namespace DALMELIO.CognexExt.Models.Atoms;

internal class RectangleInfo
{
}
