/*
 * Names the two states of a key: released and pressed.
 */
namespace DALMELIO.Services.InputServices.RawInputProcessor
{
    public enum KeyPressState
    {
        Up,
        Down
    }
}
