/*
 * Header controls whose values flow through getter and setter delegates: a string text block, a
 * bool check box, and two check box variants. One variant keeps its label in Content and leaves
 * the description empty. The other nests another header control and cleans it up along with
 * itself.
 */
using System;

using DALMELIO.Presentation.ViewModels.Common;

namespace DALMELIO.Presentation.ViewModels.Property;

public class TextBlockHeaderViewModel : HeaderControlViewModel<string>
{
    public TextBlockHeaderViewModel(string description, Action<string> setAction, Func<string> getAction) : base(description, setAction, getAction) { }
}
public class CheckBoxHeaderViewModel : HeaderControlViewModel<bool>
{
    public CheckBoxHeaderViewModel(string description, Action<bool> setAction, Func<bool> getAction) : base(description, setAction, getAction) { }
}

public class CheckBoxWithContentHeaderViewModel : CheckBoxHeaderViewModel
{
    public string Content
    {
        get => _content;
        set
        {
            if (_content != value)
            {
                _content = value;
                RaisePropertyChanged(nameof(Content));
            }
        }
    }
    private string _content;

    /// <summary>
    /// The text goes into Content rather than Description, and the base receives an empty string as
    /// the description.
    /// </summary>
    public CheckBoxWithContentHeaderViewModel(string content, Action<bool> setAction, Func<bool> getAction)
        : base(string.Empty, setAction, getAction)
    {
        Content = content;
    }
}

public class CheckBoxWithHeaderContentHeaderViewModel : CheckBoxHeaderViewModel
{
    public HeaderControlViewModel? Content
    {
        get => _content;
        set
        {
            if (_content != value)
            {
                _content = value;
                RaisePropertyChanged(nameof(Content));
            }
        }
    }
    private HeaderControlViewModel? _content;

    public CheckBoxWithHeaderContentHeaderViewModel(string description, HeaderControlViewModel? content, Action<bool> setAction, Func<bool> getAction) : base(description, setAction, getAction)
    {
        Content = content;
    }

    /// <summary>
    /// Base cleanup runs first, then the nested control is cleaned and dropped. Setting Content to
    /// null raises a change notification.
    /// </summary>
    protected override void OnClean()
    {
        base.OnClean();
        Content?.Clean();
        Content = null;
    }
}
