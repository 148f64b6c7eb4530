using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    /// <summary>A step of a step manager: the inner atoms run at one point of the sequence.</summary>
    public interface IInnerAtomStep
    {
        event EventHandler<InnerRefAtomData> OnOutputChanged;

        event EventHandler<bool> StepSettingStatusChanged;

        event EventHandler<StepInnerAtomChangeMode> StepInnerAtomChanged;

        IEnumerable<IAtom> InnerAtomsList { get; }

        IInnerAtomStep PreStep { get; set; }

        int Index { get; set; }

        bool StartRun();

        bool StopRun();

        bool GetSettingStatus();

        void Clean();

        XElement Serialize();

        void Deserialize(XElement ele);
    }
}
