namespace DALMELIO.Presentation.ViewModels.Property;

/// <summary>
/// normal empty own no content
/// </summary>
public class NoHeaderControlViewModel : HeaderControlViewModel
{
    /// <summary>
    /// Row with no control of its own.
    /// </summary>
    public NoHeaderControlViewModel()
    {
    }
}

/// <summary>
/// only use when not task header empty perform
/// </summary>
public class HerderAddtionalViewModel : DALMELIO.Infrastructure.ViewModels.ViewModel
{
    /// <summary>
    /// View model with no members of its own.
    /// </summary>
    public HerderAddtionalViewModel()
    {
    }
}
