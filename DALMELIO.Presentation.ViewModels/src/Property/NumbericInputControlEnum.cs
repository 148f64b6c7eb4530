namespace DALMELIO.Presentation.ViewModels.Property
{
    /// <summary>
    /// Which editor the view shows for a numeric input field.
    /// </summary>
    public enum NumbericInputControlEnum
    {
        NumbericInput,
        TextBox,
        IntTextBox,
        UpDown,
        NumericUpDown,
        ArrowUpDown,
        SpinLeftRight,
        Slider,
        InputTrackSlider,
        DragonDrop,
        ButtonInputOnly,
        Keyboard,
        All
    }
}
