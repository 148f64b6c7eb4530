/*
 * Declares a factory service that creates preview view models keyed by PreviewType, with a notify
 * method and ZalnovioClosed event, plus the members each preview view model exposes.
 */
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.Interfaces;
using System;

namespace DALMELIO.Infrastructure
{

    public enum PreviewType
    {
        Bmp,
        Cog,
        VP,
        VM,
        HALCON,
        AlgoTools,
        ColorMap,
        XYT,
        Image,
        Property,
        IO,
        /// <summary>
        /// The later names are aliases, so Cognex, CogType and Cog share one value, as do Halcon
        /// and HALCON.
        /// </summary>
        Cognex = Cog,
        CogType = Cog,
        Halcon = HALCON,
        BITMAP_VIEW = Bmp,
        VP_RECORD = VP
    }

    public interface IPreviewService : IValueViewModelCreatorFactory<PreviewType, IPreviewViewModel>
    {
        void NotifyZalnovioClosed();
        event EventHandler ZalnovioClosed;
    }
    public interface IPreviewViewModel
    {
        PreviewType PreviewType { get; }
        PreviewType CurrentPreviewType { get; set; }
        bool IsLocked { get; set; }
        bool IsOutputItemMatch(Type type);
        bool IsAtomMatch(IAtom atom);
        void UpdatePreviewSource();
    }
}
