
/*
 * Adds nothing to SerialPipe beyond an empty public constructor.
 */
namespace DALMELIO.Services.Zalnovio.Device.LightController.Cst
{
    public class CstSerialPipe : SerialPipe
    {
        public CstSerialPipe() { }
    }
}
