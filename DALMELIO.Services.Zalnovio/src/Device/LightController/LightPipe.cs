/*
 * Implements ILightPipe on top of SerialPipe, with every light operation failing by default. Each
 * member is virtual and returns a failed LightRunResult with no message, so a subclass overrides
 * only the operations its device supports.
 */
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    public class LightPipe : SerialPipe,ILightPipe
    {
        public LightPipe()
        {
        }
        public virtual ILightRunResult CloseLight(LightChannelIndexEnum channel)
        {
            return new LightRunResult(false);
        }

        public virtual ILightRunResult MultiSetLight(LightChannelIndexEnum[] channels, byte[] values)
        {
            return new LightRunResult(false);
        }

        public virtual ILightRunResult OpenLight(LightChannelIndexEnum channel)
        {
            return new LightRunResult(false);
        }

        public virtual ILightRunResult ReadLight(LightChannelIndexEnum channel, out byte lightValue)
        {
            // The out value must be assigned, so a failed read reports 0.
            lightValue = 0;
            return new LightRunResult(false);
        }

        public virtual ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            return new LightRunResult(false);
        }
    }
}
