namespace DALMELIO.Presentation.ViewModels.AtomSetting
{
    /// <summary>
    /// Size of the window that shows an atom's settings; the view picks the dimensions by name.
    /// </summary>
    public enum AtomSettingWindowSize
    {
        Normal,
        Medium,
        Middle,
        MediumLarge,
        Large,
        Large3,
        LargeSize,
        LargeWindow,
        Large_1700_x_900,
        Big,
        BigSize,
        ExtraLarge,
        XLarge,
        XXLarge,
        MAXSIZE,
        WideMax,
        Expanded,
        Size2,
        Size900X600,
        Size_720x540,
        SmallWithOK,
        FourParamsPage,
        WithGraphics,
        ToolBlock,
        HalconEngineExcutor,
    }
}
