namespace DALMELIO.Models.Base.Specific.Enums
{
    /// <summary>
    /// Licence feature that a tool, device or function needs. The licence service answers per feature code.
    /// </summary>
    public enum FeatureCodeType
    {
        None = 0,
        Algorithm,
        Tool3d,
        ELTool,
        AI_Measure_CPU,
        MatchingClassifier,
        AtomBRADADEXDecoder,
        Atom_BRADADEX_BarCode,
        BaseMark,
        ConnectorDL,
        PinPosition,
        SetFixtureTool,
        SetSpec,
        FeatureGrabbing,
        ContainOutsideFeature,
        Torvetra,
        ZmapImageTrans,
        ADJUST_IMAGE,
        ONLINE,
        FreeRun,
        BvGroup,
        HMICanvasEditorFeature,
        PMIC_PCIECard,
        DeviceCamera,
        DeviceThreeD,
        DevicePLC,
        DeviceComm,
        DeviceIOCard,
        DeviceLight,
        DeviceLens,
        Camera3D,
        LuBanV4Camera,
        CognexCC24,
        Communication,
        IO,
        LP_EFUSE_STATION,
    }
}
