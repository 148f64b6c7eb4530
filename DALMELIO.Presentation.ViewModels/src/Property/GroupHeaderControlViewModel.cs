namespace DALMELIO.Presentation.ViewModels.Property;

/// <summary>
/// Panel of header controls that can be expanded or collapsed; it starts collapsed.
/// </summary>
public class GroupHeaderControlViewModel : HeaderPanelViewModel
{
    #region Public Properties

    public bool IsExpanded
    {
        get => _isExpanded;
        set
        {
            if (_isExpanded != value)
            {
                _isExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }
    }

    #endregion
    #region Private Fields

    private bool _isExpanded;

    #endregion

    #region Construtors
    /// <summary>
    /// Initializes a new instance of the <see cref="GroupHeaderControlViewModel"/>
    /// </summary>
    /// <param name="description">description label of the group</param>
    public GroupHeaderControlViewModel(string description) : base(description)
    {
    }

    #endregion
}
