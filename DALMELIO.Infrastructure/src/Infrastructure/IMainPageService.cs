/*
 * Interface with two parameterless operations for a main page service; it defines no behavior
 * itself.
 */
namespace DALMELIO.Infrastructure
{
    public interface IMainPageService
    {

        void ClearZalnovioDatas();

        void SwitchToMianPage();
    }
}
