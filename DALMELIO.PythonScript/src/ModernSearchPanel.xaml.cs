/*
 * Implements a find-and-replace panel for an editor text area. The panel is its own DataContext,
 * so its XAML binds straight to the dependency properties below. Attach must supply the TextArea
 * first; until then Open returns early and searches find nothing. Changing the pattern or an
 * option queues PerformSearch, which scans the document text with IndexOf, stores each hit as a
 * SearchMatch, adds one SearchResultMarker per hit for highlighting and selects the first. The
 * result list, the current index and the markers on the TextView form the shared state, and
 * ClearSearchResults resets all three together; status text and closing are reported to the host
 * through the StatusMessageChanged and Closed events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DALMELIO.AvalonEdit.Document;
using DALMELIO.AvalonEdit.Editing;
using DALMELIO.AvalonEdit.Rendering;
using DALMELIO.AvalonEdit.Search;
using DALMELIO.Core.Log;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.PythonScript
{
    /// <summary>
    /// ModernSearchPanel.xaml 的交互逻辑
    /// </summary>
    public partial class ModernSearchPanel : UserControl, INotifyPropertyChanged
    {
        #region 依赖属性

        /// <summary>
        /// Setting a non-empty pattern queues a search through OnSearchPatternChanged.
        /// </summary>
        public static readonly DependencyProperty SearchPatternProperty =
            DependencyProperty.Register("SearchPattern", typeof(string), typeof(ModernSearchPanel),
                new PropertyMetadata(string.Empty, OnSearchPatternChanged));

        /// <summary>
        /// MatchCase, WholeWords and UseRegex share OnSearchOptionsChanged, so toggling any of them
        /// queues a fresh search.
        /// </summary>
        public static readonly DependencyProperty MatchCaseProperty =
            DependencyProperty.Register("MatchCase", typeof(bool), typeof(ModernSearchPanel),
                new PropertyMetadata(false, OnSearchOptionsChanged));

        public static readonly DependencyProperty WholeWordsProperty =
            DependencyProperty.Register("WholeWords", typeof(bool), typeof(ModernSearchPanel),
                new PropertyMetadata(false, OnSearchOptionsChanged));

        public static readonly DependencyProperty UseRegexProperty =
            DependencyProperty.Register("UseRegex", typeof(bool), typeof(ModernSearchPanel),
                new PropertyMetadata(false, OnSearchOptionsChanged));

        /// <summary>
        /// ReplacePattern has no change callback; it is read only when a replace button is clicked.
        /// </summary>
        public static readonly DependencyProperty ReplacePatternProperty =
            DependencyProperty.Register("ReplacePattern", typeof(string), typeof(ModernSearchPanel),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsPanelVisibleProperty =
            DependencyProperty.Register("IsPanelVisible", typeof(bool), typeof(ModernSearchPanel),
                new PropertyMetadata(false));

        #endregion

        #region 属性

        public string SearchPattern
        {
            get { return (string)GetValue(SearchPatternProperty); }
            set { SetValue(SearchPatternProperty, value); }
        }

        public bool MatchCase
        {
            get { return (bool)GetValue(MatchCaseProperty); }
            set { SetValue(MatchCaseProperty, value); }
        }

        public bool WholeWords
        {
            get { return (bool)GetValue(WholeWordsProperty); }
            set { SetValue(WholeWordsProperty, value); }
        }

        public bool UseRegex
        {
            get { return (bool)GetValue(UseRegexProperty); }
            set { SetValue(UseRegexProperty, value); }
        }

        public string ReplacePattern
        {
            get { return (string)GetValue(ReplacePatternProperty); }
            set { SetValue(ReplacePatternProperty, value); }
        }

        /// <summary>
        /// PropertyChanged is raised only when this CLR setter runs. Values set through SetValue
        /// directly or through a binding bypass it.
        /// </summary>
        public bool IsPanelVisible
        {
            get { return (bool)GetValue(IsPanelVisibleProperty); }
            set
            {
                SetValue(IsPanelVisibleProperty, value);
                OnPropertyChanged(nameof(IsPanelVisible));
            }
        }
        #endregion

        /// <summary>
        /// Set by Attach. While it is null, Open, PerformSearch and NavigateToResult return early.
        /// </summary>
        private TextArea _textArea;
        /// <summary>
        /// Holds the matches of the last search in document order. PerformSearch replaces the whole
        /// list, and ClearSearchResults empties it.
        /// </summary>
        private List<ISearchResult> _searchResults;
        /// <summary>
        /// Index into _searchResults of the selected match; -1 means no match is selected.
        /// </summary>
        private int _currentResultIndex = -1;
        /// <summary>
        /// Guards PerformSearch against re-entry while a search is already running.
        /// </summary>
        private bool _isSearching = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ModernSearchPanel()
        {
            InitializeComponent();
            // Makes the XAML bindings resolve against this panel's own properties.
            DataContext = this;
            _searchResults = new List<ISearchResult>();

            // 点击面板外部时关闭查询选项弹窗
            PreviewMouseDown += ModernSearchPanel_PreviewMouseDown;

            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.PS, "PythonScript", "Search Panel initialize");
        }

        #region 公共方法

        /// <summary>
        /// 关联文本编辑器
        /// </summary>
        public void Attach(TextArea textArea)
        {
            // Only one text area is tracked. Its DocumentChanged handler drops results when the
            // area's document changes.
            _textArea = textArea;

            // 监听文档变化
            _textArea.DocumentChanged += TextArea_DocumentChanged;
        }

        /// <summary>
        /// 打开面板并设置焦点
        /// </summary>
        public void Open()
        {
            if (_textArea == null) return;

            IsPanelVisible = true;
            // Focusing and selecting all of the box lets typing replace the previous pattern
            // straight away.
            SearchTextBox.Focus();
            SearchTextBox.SelectAll();


            // 如果有选中文本，填充到查找内容中
            if (!string.IsNullOrEmpty(_textArea.Selection.GetText()))
            {
                // Assigning the selection triggers OnSearchPatternChanged, which queues a search
                // for that text.
                SearchPattern = _textArea.Selection.GetText();
            }
        }

        /// <summary>
        /// 关闭面板
        /// </summary>
        public void Close()
        {
            // Highlights are cleared before Closed is raised, so the host receives a panel with no
            // markers left on the editor.
            IsPanelVisible = false;
            ClearSearchResults();
            Closed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 查找下一个
        /// </summary>
        public void FindNext()
        {
            // When there are no results yet, a search runs first, and the method stops if that
            // search finds nothing.
            if (string.IsNullOrEmpty(SearchPattern))
                return;

            // 如果还没有搜索结果，进行搜索
            if (_searchResults.Count == 0)
            {
                PerformSearch();
                if (_searchResults.Count == 0)
                    return;
            }

            // Wraps around at the end: with 3 results, index 2 moves to (2 + 1) % 3 = 0.
            _currentResultIndex = (_currentResultIndex + 1) % _searchResults.Count;
            NavigateToResult(_currentResultIndex);
        }

        /// <summary>
        /// 查找上一个
        /// </summary>
        public void FindPrevious()
        {
            if (string.IsNullOrEmpty(SearchPattern))
                return;

            // 如果还没有搜索结果，进行搜索
            if (_searchResults.Count == 0)
            {
                PerformSearch();
                if (_searchResults.Count == 0)
                    return;
            }

            // Index 0, or the -1 of no selection, wraps to the last match; with 3 results that is
            // index 2.
            _currentResultIndex = _currentResultIndex <= 0 ? _searchResults.Count - 1 : _currentResultIndex - 1;
            NavigateToResult(_currentResultIndex);
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 执行搜索
        /// </summary>
        private void PerformSearch()
        {
            // Returns without clearing anything when re-entered, when the pattern is empty or when
            // no editor is attached.
            if (_isSearching || string.IsNullOrEmpty(SearchPattern) || _textArea == null)
                return;

            _isSearching = true;
            try
            {
                // Old markers and results are removed first, so a search that finds nothing leaves
                // no old highlights behind.
                ClearSearchResults();

                string textToSearch = _textArea.Document.Text;
                string searchPattern = SearchPattern;

                // 处理大小写
                if (!MatchCase)
                {
                    // Without MatchCase, both the text and the pattern are lower-cased before
                    // comparing.
                    textToSearch = textToSearch.ToLower();
                    searchPattern = searchPattern.ToLower();
                }

                // 使用 IndexOf 进行简单搜索（不使用正则类型）
                var matches = new List<SearchMatch>();
                int index = 0;

                while (true)
                {
                    // Scans forward from index. Each pass either records a match or moves index
                    // on, so the loop ends once IndexOf returns -1.
                    int foundIndex = textToSearch.IndexOf(searchPattern, index);
                    if (foundIndex == -1)
                        break;

                    // 全词匹配检查
                    if (WholeWords)
                    {
                        // Positions outside the text count as a space, so a match at the very
                        // start or end can still be a whole word. Only a letter or digit on either
                        // side rejects a match. For "in" in "print in", the hit at 2 is rejected
                        // because r comes before it, and the hit at 6 is kept.
                        char beforeChar = foundIndex > 0 ? textToSearch[foundIndex - 1] : ' ';
                        char afterChar = foundIndex + searchPattern.Length < textToSearch.Length ?
                            textToSearch[foundIndex + searchPattern.Length] : ' ';

                        if (char.IsLetterOrDigit(beforeChar) || char.IsLetterOrDigit(afterChar))
                        {
                            // Moving on by one rather than by the pattern length lets a later,
                            // overlapping occurrence still be tested.
                            index = foundIndex + 1; // 跳过这个匹配
                            continue;
                        }
                    }

                    matches.Add(new SearchMatch(foundIndex, searchPattern.Length));
                    // Advancing past the whole match keeps matches apart; in "aaa", "aa" is found only at 0.
                    index = foundIndex + searchPattern.Length;
                }

                // 处理搜索结果
                if (matches.Count > 0)
                {
                    // A new list replaces the cleared one. Each match gets its own marker, and the
                    // first match is selected.
                    _searchResults = matches.Cast<ISearchResult>().ToList();
                    // 高亮所有结果
                    foreach (var result in _searchResults)
                    {
                        HighlightSearchResult(result);
                    }

                    // 导航到第一个结果
                    _currentResultIndex = 0;
                    NavigateToResult(_currentResultIndex);
                }
                else
                {
                    ShowNoMatchesMessage();
                }
            }
            catch (Exception ex)
            {
                // An exception during the search becomes a status message instead of propagating,
                // and the finally block resets _isSearching either way.
                ShowSearchError(ex.Message);
            }
            finally
            {
                _isSearching = false;
            }
        }

        /// <summary>
        /// 高亮搜索结果
        /// </summary>
        private void HighlightSearchResult(ISearchResult result)
        {
            if (_textArea == null || result == null)
                return;

            try
            {
                // 使用AvalonEdit的高亮机制
                var marker = new SearchResultMarker(result);
                // Each match adds its own renderer to the TextView, and ClearSearchResults later
                // removes them by type.
                _textArea.TextView.BackgroundRenderers.Add(marker);
            }
            catch
            {
                // 忽略高亮错误
            }
        }

        /// <summary>
        /// 导航到指定结果
        /// </summary>
        private void NavigateToResult(int index)
        {
            // Out-of-range indices, including -1, are ignored.
            if (index < 0 || index >= _searchResults.Count || _textArea == null)
                return;

            var result = _searchResults[index];

            // 设置光标和选择
            _textArea.Caret.Offset = result.Offset;
            // The caret is moved to the start of the match and scrolled into view, and then the
            // selection is set to span the whole match.
            _textArea.Caret.BringCaretToView();
            _textArea.Selection = Selection.Create(_textArea, result.Offset, result.Offset + result.Length);

            // 更新状态消息
            UpdateStatusMessage();
        }

        /// <summary>
        /// 清除搜索结果
        /// </summary>
        private void ClearSearchResults()
        {
            // 移除所有搜索高亮
            if (_textArea?.TextView != null)
            {
                // The markers are copied into a list before removal, because removing them while
                // enumerating BackgroundRenderers would change the collection under the
                // enumerator. Every SearchResultMarker on the view is removed, whichever code
                // added it.
                var markersToRemove = _textArea.TextView.BackgroundRenderers.OfType<SearchResultMarker>().ToList();
                foreach (var marker in markersToRemove)
                {
                    _textArea.TextView.BackgroundRenderers.Remove(marker);
                }
            }

            _searchResults.Clear();
            // Resetting to -1 makes the next FindNext or FindPrevious start without a current
            // match.
            _currentResultIndex = -1;
        }

        /// <summary>
        /// 更新状态消息
        /// </summary>
        private void UpdateStatusMessage()
        {
            if (_searchResults.Count > 0)
            {
                // The position is shown one-based and passed as total first, then current. For
                // example, index 2 of 5 results formats with 5 and 3.
                int current = _currentResultIndex + 1;
                int total = _searchResults.Count;
                ShowStatusMessage(string.Format(TranslateHelper.Translate("Atom.PythonScript.FindMatch", true, false), total, current));
            }
            else
            {
                ShowStatusMessage(TranslateHelper.Translate("Ready", true, false));
            }
        }

        /// <summary>
        /// 显示无匹配结果消息
        /// </summary>
        private void ShowNoMatchesMessage()
        {
            ShowStatusMessage(TranslateHelper.Translate("Atom.PythonScript.NotFindMatch", true, false));
        }

        /// <summary>
        /// 显示搜索错误
        /// </summary>
        private void ShowSearchError(string error)
        {
            ShowStatusMessage(string.Format(TranslateHelper.Translate("Atom.PythonScript.SearchErrorInfo", true, false), error));
        }

        /// <summary>
        /// 显示状态消息
        /// </summary>
        private void ShowStatusMessage(string message)
        {
            // The panel shows no status text itself; the host displays whatever it receives from
            // this event.
            StatusMessageChanged?.Invoke(this, message);
        }

        /// <summary>
        /// 文档变更事件处理
        /// </summary>
        private void TextArea_DocumentChanged(object sender, EventArgs e)
        {
            // Offsets stored for the previous document no longer apply, so results and markers are
            // dropped.
            ClearSearchResults();
        }

        #endregion

        #region 事件处理

        /// <summary>
        /// 查找文本框按键事件处理
        /// </summary>
        private void SearchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                    // Modifiers must equal Shift exactly, so Shift+Enter goes back, while Enter
                    // with any other combination of modifiers goes forward.
                    if (Keyboard.Modifiers == ModifierKeys.Shift)
                        FindPrevious();
                    else
                        FindNext();
                    // Marking the key handled keeps Enter and Escape from being passed on to other
                    // handlers.
                    e.Handled = true;
                    break;
                case Key.Escape:
                    Close();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// 上一个按钮点击事件处理
        /// </summary>
        private void PreviousButton_Click(object sender, RoutedEventArgs e)
        {
            FindPrevious();
        }

        /// <summary>
        /// 下一个按钮点击事件处理
        /// </summary>
        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            FindNext();
        }

        /// <summary>
        /// 替换按钮点击事件处理
        /// </summary>
        private void ReplaceButton_Click(object sender, RoutedEventArgs e)
        {
            // Replacing needs a selected match and a non-empty replacement. An empty replacement
            // always gets the prompt below, while a non-empty one with no selected match does
            // nothing.
            if (_currentResultIndex >= 0 && _currentResultIndex < _searchResults.Count &&
                !string.IsNullOrEmpty(ReplacePattern))
            {
                // The replacement is written at the stored offset and length, and then the whole
                // document is searched again so the results reflect the edit.
                var result = _searchResults[_currentResultIndex];

                // 执行替换
                _textArea.Document.Replace(result.Offset, result.Length, ReplacePattern);

                // 重新搜索以更新结果
                PerformSearch();
                ShowStatusMessage(string.Format(TranslateHelper.Translate("Atom.PythonScript.ReplacedMsg", true, false), _currentResultIndex + 1));
            }
            else if (string.IsNullOrEmpty(ReplacePattern))
            {
                ShowStatusMessage(TranslateHelper.Translate("Atom.PythonScript.InputReplaceContent", true, false));
            }
        }

        /// <summary>
        /// 全部替换按钮点击事件处理
        /// </summary>
        private void ReplaceAllButton_Click(object sender, RoutedEventArgs e)
        {
            if (_searchResults.Count > 0 && !string.IsNullOrEmpty(ReplacePattern))
            {
                // Replacing from the highest offset down keeps the earlier offsets valid. With
                // matches at 2 and 10 of length 3 and a 5-character replacement, doing 2 first
                // would shift the second match to 12, but doing 10 first leaves 2 where it was.
                var resultsToReplace = _searchResults.OrderByDescending(r => r.Offset).ToList();
                int replacedCount = 0;

                foreach (var result in resultsToReplace)
                {
                    try
                    {
                        // A failing replacement is skipped and not counted, so the reported count
                        // is the number of replacements that succeeded.
                        _textArea.Document.Replace(result.Offset, result.Length, ReplacePattern);
                        replacedCount++;
                    }
                    catch
                    {
                        // 忽略替换错误
                    }
                }

                // Results are cleared rather than searched again, since the stored offsets no
                // longer match the edited text.
                ClearSearchResults();
                ShowStatusMessage(string.Format(TranslateHelper.Translate("Atom.PythonScript.ReplacedMsg", true, false), replacedCount));
            }
            else if (_searchResults.Count == 0)
            {
                ShowStatusMessage(TranslateHelper.Translate("Atom.PythonScript.NotFindMatch", true, false));
            }
            else if (string.IsNullOrEmpty(ReplacePattern))
            {
                ShowStatusMessage(TranslateHelper.Translate("Atom.PythonScript.InputReplaceContent", true, false));
            }
        }

        /// <summary>
        /// 关闭按钮点击事件处理
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 搜索选项按钮点击事件处理
        /// </summary>
        private void SearchOptionsButton_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the options popup. The PreviewMouseDown handler leaves the popup alone while
            // the pointer is over this button, so it does not undo this toggle.
            if (SearchOptionsPopup.IsOpen)
            {
                SearchOptionsPopup.IsOpen = false;
                return;
            }

            // 打开查询选项弹窗
            SearchOptionsPopup.IsOpen = true;
        }

        /// <summary>
        /// 面板PreviewMouseDown的事件处理
        /// </summary>
        private void ModernSearchPanel_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // 点击面板外部时隐藏查询选项弹窗
            if (!SearchOptionsButton.IsMouseOver && !SearchOptionsPopup.IsMouseOver)
                SearchOptionsPopup.IsOpen = false;
        }

        /// <summary>
        /// 当查询内容修改的时候
        /// </summary>
        private static void OnSearchPatternChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a non-empty new pattern queues a search. BeginInvoke at Background priority
            // runs the search later, after the current input has been processed, instead of inside
            // the property change.
            if (d is ModernSearchPanel panel && !string.IsNullOrEmpty(e.NewValue as string))
            {
                panel.Dispatcher.BeginInvoke(new Action(() => panel.PerformSearch()),
                    DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// 当搜索的选项修改的时候
        /// </summary>
        private static void OnSearchOptionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ModernSearchPanel panel)
            {
                // An option change queues a search even when the pattern is empty; PerformSearch
                // then returns at its guard.
                panel.Dispatcher.BeginInvoke(new Action(() => panel.PerformSearch()),
                    DispatcherPriority.Background);
            }
        }

        #endregion

        #region 核心事件

        /// <summary>
        /// 关闭事件
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// 状态消息变化事件
        /// </summary>
        public event EventHandler<string> StatusMessageChanged;

        #endregion

        #region 接口实现

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }

    /// <summary>
    /// 搜索结果类
    /// </summary>
    public class SearchMatch : ISearchResult
    {
        /// <summary>
        /// Holds the fixed offset and length of one hit, and EndOffset is derived from them.
        /// </summary>
        public int Offset { get; }
        public int Length { get; }
        public int EndOffset => Offset + Length;

        public SearchMatch(int offset, int length)
        {
            Offset = offset;
            Length = length;
        }

        public string ReplaceWith(string replacement)
        {
            // The replacement text is returned unchanged.
            return replacement;
        }
    }

    /// <summary>
    /// 搜索结果标记渲染器
    /// </summary>
    public class SearchResultMarker : IBackgroundRenderer
    {
        /// <summary>
        /// Each marker draws exactly one match.
        /// </summary>
        private readonly ISearchResult _result;
        private readonly SolidColorBrush _markerBrush;

        public SearchResultMarker(ISearchResult result)
        {
            _result = result;
            // An alpha of 100 out of 255 lets the text show through the yellow fill.
            _markerBrush = new SolidColorBrush(Color.FromArgb(100, 255, 255, 0)); // 半透明黄色高亮
        }

        /// <summary>
        /// Drawn in the background layer, beneath the text.
        /// </summary>
        public KnownLayer Layer => KnownLayer.Background;

        public void Draw(TextView textView, DrawingContext drawingContext)
        {
            if (_result == null)
                return;

            try
            {
                // Builds a shape covering the match across every visual line it spans. When no
                // shape results, nothing is drawn, and any exception is swallowed, so the marker
                // simply draws nothing on that pass.
                var geometryBuilder = new BackgroundGeometryBuilder();
                var segment = new TextSegment { StartOffset = _result.Offset, Length = _result.Length };
                geometryBuilder.AddSegment(textView, segment);

                var geometry = geometryBuilder.CreateGeometry();
                if (geometry != null)
                {
                    drawingContext.DrawGeometry(_markerBrush, null, geometry);
                }
            }
            catch
            {
                // 忽略渲染错误
            }
        }
    }
}
