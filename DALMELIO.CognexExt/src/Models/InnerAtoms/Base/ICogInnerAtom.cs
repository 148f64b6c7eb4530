using Cognex.VisionPro;

namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    /// <summary>An inner atom that runs a tool of the vision library on its step manager's image.</summary>
    public interface ICogInnerAtom
    {
        int RunCogTool();

        bool GetSettingValidState();

        ICogImage GetToolImage();
    }
}
