namespace DALMELIO.Presentation.ViewModels.Property
{
    /// <summary>
    /// A numeric input field seen through double, whatever its value type.
    /// </summary>
    public interface INumbericInputTextBoxViewModel
    {
        double MinValue { get; set; }

        double MaxValue { get; set; }

        double Value { get; set; }

        double Increasement { get; set; }

        int NumberOfDigits { get; }
    }
}
