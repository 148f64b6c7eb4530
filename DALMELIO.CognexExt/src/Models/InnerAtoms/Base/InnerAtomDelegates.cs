using System;
using System.Collections.Generic;
using Cognex.VisionPro;

namespace DALMELIO.CognexExt.Models.InnerAtoms.Base
{
    /// <summary>An inner atom shows new graphics.</summary>
    public delegate void UpdateGraphicDelegate(InnerAtomBase atom, List<GraphicInfo> graphics);

    /// <summary>An inner atom takes its result (or its interactive) graphics away.</summary>
    public delegate void RemoveGraphicDelegate(InnerAtomBase atom, bool isInteractiveGraphic);

    /// <summary>The graphics of the inner atom with this id are taken away.</summary>
    public delegate void RemoveGraphicByIDDelegate(Guid id, bool isInteractiveGraphic);

    /// <summary>An inner atom shows a new image.</summary>
    public delegate void UpdateImageDelegate(InnerAtomBase atom, ICogImage image);

    /// <summary>The step manager's input image changed.</summary>
    public delegate void CurrentInputImageChangedDelegate(InnerAtomStepManager manager, ICogImage image);

    /// <summary>An inner atom selected one of its outputs; targetAtomID names the atom the notice is for.</summary>
    public delegate void SelectedParameterChangedDelegate(InnerAtomBase sourceAtom, Guid targetAtomID, string outputName, GraphicStatus status);
}
