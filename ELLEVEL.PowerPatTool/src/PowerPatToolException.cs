using Cognex.VisionPro.Exceptions;

namespace ELLEVEL
{
    /// <summary>
    /// Thrown when the train region can't be built: no train image or no include shape.
    /// </summary>
    internal class PowerPatToolException : CogException
    {
    }
}
