/*
 * Declares the MPAImageManager class, which has no members.
 */
namespace DALMELIO.Services.Zalnovio.MPA
{
    public class MPAImageManager
    {
    }
}
