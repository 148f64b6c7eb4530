/*
 * Code-behind for a Python script editor. It themes the editor and colours its syntax, binds keys,
 * attaches a search panel and a context menu, and offers completion. It also keeps the editor text
 * and the view model's ScriptCode in step in both directions, with isSystemGeneratedUpdate
 * stopping the echo. A line-by-line regex scan fills three name lists, which feed both completion
 * and the status bar. Whole-word highlights from a double-click or a selection live in
 * highlightedMarkers as background renderers, and F3 and Shift+F3 walk through them. Radio buttons
 * and a folder picker write the environment choice to the view model, and timed status messages
 * fall back to the caret and count line.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;
using System;
using System.Diagnostics;
using DALMELIO.AvalonEdit.Document;
using DALMELIO.AvalonEdit;
using DALMELIO.AvalonEdit.CodeCompletion;
using DALMELIO.AvalonEdit.Editing;
using DALMELIO.AvalonEdit.Rendering;
using DALMELIO.AvalonEdit.Highlighting;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;
using DALMELIO.Core;
using System.Windows.Threading;
using DALMELIO.Presentation.Shell.Common;
using DALMELIO.Presentation.Shell.Common.SelectType;
using System.Collections.ObjectModel;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.MessageService;

namespace DALMELIO.PythonScript
{
    public partial class PythonScriptView : UserControl
    {
        /// <summary>
        /// At most one completion popup is held here. It is reset to null when the popup closes, or
        /// when ShowCompletionWindow finds nothing to show, so a null value means no popup is open.
        /// </summary>
        private CompletionWindow? completionWindow = null;
        /// <summary>
        /// Set from the XAML-named panel inside InitializeEditor. It stays null if an earlier step
        /// in that method threw, which is why the Ctrl+F binding and the status timer use the
        /// null-conditional operator.
        /// </summary>
        private ModernSearchPanel? modernSearchPanel;
        /// <summary>
        /// Set by every text change. Cleared when the view model pushes new text in, and after a
        /// save on lost focus. UpdateStatusBar reads it to choose between the saved/ready labels
        /// and the unsaved/editing labels.
        /// </summary>
        private bool isTextChanged = false;
        /// <summary>
        /// True only while ViewModel_PropertyChanged writes view-model text into the editor.
        /// PythonScriptEditor_TextChanged checks it so that text coming from the view model is not
        /// written straight back.
        /// </summary>
        private bool isSystemGeneratedUpdate = false;
        /// <summary>
        /// Semi-transparent yellow brush, created in ConfigureTextHighlighting.
        /// </summary>
        private HighlightingBrush? highlightBrush = null;
        /// <summary>
        /// True while highlightedMarkers holds a word highlight started by a double-click or a
        /// selection. ClearAllHighlights and ClearTemporaryHighlight both reset it, and
        /// HighlightAllOccurrences sets it again after its own internal clear.
        /// </summary>
        private bool isTemporaryHighlight = false;
        /// <summary>
        /// One-shot timer that puts the normal status bar text back after a transient message.
        /// ShowSearchStatus stops the previous timer and replaces it on every call, so only the
        /// newest message's timer can fire.
        /// </summary>
        private DispatcherTimer? _searchStatusTimer;
        /// <summary>
        /// Each marker here is also registered in TextView.BackgroundRenderers. It must be removed
        /// from there before this list is cleared, or it keeps being drawn with no way left to
        /// reach it. List order is document order, because markers are added while scanning
        /// forward.
        /// </summary>
        private List<TextHighlightMarker> highlightedMarkers = new List<TextHighlightMarker>();
        /// <summary>
        /// The word the current temporary highlight was built for. Selection handlers compare a new
        /// selection with it, so a reselection of the same word does not rebuild all the markers.
        /// </summary>
        private string lastHighlightedText = string.Empty;
        private string temporaryHighlightText = string.Empty;

        /// <summary>
        /// Names found by AnalyzeCode. Variables also collect names taken from import lines. Each
        /// list is cleared and refilled on every analysis, and duplicates are kept out by a
        /// Contains check before each Add.
        /// </summary>
        private List<string> definedVariables = new List<string>();
        private List<string> definedFunctions = new List<string>();
        private List<string> definedClasses = new List<string>();

        /// <summary>
        /// Toggled from the context menu. While it is false, AnalyzeCode returns at once and the
        /// three name lists keep whatever the last analysis put in them.
        /// </summary>
        private bool isCodeAnalysisEnabled = true;
        /// <summary>
        /// InitializeComponent must run first so the named XAML elements exist for
        /// InitializeEditor. Work that needs the view model waits for Loaded, because DataContext
        /// is usually not set yet during construction.
        /// </summary>
        public PythonScriptView()
        {
            InitializeComponent();
            InitializeEditor();
            Loaded += PythonScriptView_Loaded;
            Unloaded += PythonScriptView_Unloaded;
        }

        /// <summary>
        /// Seeds the editor from the view model when the control enters the tree. Setting Text
        /// raises PythonScriptEditor_TextChanged, which marks the text as changed. It writes back
        /// only if ScriptCode was null, in which case ScriptCode becomes an empty string.
        /// </summary>
        private void PythonScriptView_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is PythonScriptViewModel vm)
            {
                PythonScriptEditor.Text = vm.ScriptCode ?? string.Empty;

                // Subscribed here and removed in Unloaded, so a view that has been unloaded stops
                // reacting to view-model changes.
                vm.PropertyChanged += ViewModel_PropertyChanged;
                UpdateEnvironmentInfo();

                // Analysis is posted at Background priority, so it runs after the load and layout
                // work queued ahead of it. It runs only when there is code to scan.
                if (isCodeAnalysisEnabled && !string.IsNullOrEmpty(vm.ScriptCode))
                {
                    PythonScriptEditor.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Background,
                        new Action(() => AnalyzeCode()));
                }
            }
        }

        /// <summary>
        /// Detaches from the view model and removes every highlight renderer, so no markers stay on
        /// the text view while the control is out of the tree.
        /// </summary>
        private void PythonScriptView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is PythonScriptViewModel vm)
            {
                vm.PropertyChanged -= ViewModel_PropertyChanged;
            }

            ClearAllHighlights();
        }

        /// <summary>
        /// Two-way sync, view-model side. A ScriptCode change is copied into the editor only when
        /// it differs from the editor text. An edit that the editor itself pushed into ScriptCode
        /// comes back here equal to the text and is skipped, so the caret is not reset by its own
        /// echo.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PythonScriptViewModel.ScriptCode))
            {
                if (DataContext is PythonScriptViewModel vm && PythonScriptEditor.Text != vm.ScriptCode)
                {
                    // Raised before the assignment, because the assignment raises
                    // PythonScriptEditor_TextChanged, and that handler must see the flag to skip
                    // writing the same text back.
                    isSystemGeneratedUpdate = true;
                    PythonScriptEditor.Text = vm.ScriptCode ?? string.Empty;
                    // Cleared after the assignment, because the TextChanged raised by the
                    // assignment has just set it to true. Text loaded from the view model
                    // therefore shows as saved.
                    isTextChanged = false;
                    UpdateStatusBar();
                    isSystemGeneratedUpdate = false;
                }
            }
            else if (e.PropertyName == nameof(PythonScriptViewModel.SelectedEnvironmentType) ||
                     e.PropertyName == nameof(PythonScriptViewModel.CustomVenvPath))
            {
                // Either property changes the environment text and radio states, so both are
                // rebuilt together.
                UpdateEnvironmentInfo();
            }
        }

        /// <summary>
        /// All setup runs inside one try. If an early step throws, every later step is skipped and
        /// only a warning is logged. For example, a failure while attaching the search panel would
        /// leave the editor without its shortcuts, caret tracking and text sync.
        /// </summary>
        private void InitializeEditor()
        {
            try
            {
                ConfigureVSCodeTheme();

                // TextEntering closes the completion popup on punctuation. TextEntered decides
                // when to open it. Both drive the same completionWindow field.
                PythonScriptEditor.TextArea.TextEntering += TextArea_TextEntering;
                PythonScriptEditor.TextArea.TextEntered += TextArea_TextEntered;

                modernSearchPanel = ModernSearchPanel;
                // The panel has to be attached to the text area before the Ctrl+F binding can call
                // Open on it.
                modernSearchPanel.Attach(PythonScriptEditor.TextArea);
                modernSearchPanel.Closed += ModernSearchPanel_Closed;
                // Search messages go through ShowSearchStatus, which applies the longer
                // eight-second display time to found, not-found and error messages.
                modernSearchPanel.StatusMessageChanged += ModernSearchPanel_StatusMessageChanged;
                ConfigureEditorOptions();
                ConfigureKeyboardShortcuts();
                // The status bar is refreshed on every caret move as well as on highlight and
                // text-state changes.
                PythonScriptEditor.TextArea.Caret.PositionChanged += Caret_PositionChanged;
                // Drives isTextChanged, clears temporary highlights and pushes user edits into the
                // view model.
                PythonScriptEditor.TextChanged += PythonScriptEditor_TextChanged;
                ConfigureBracketMatching();
                ConfigureTextHighlighting();
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Python editor initialize failed: {ex.Message}");
            }
        }

        /// <summary>
        /// Turns off hyperlink detection, virtual space and whitespace glyphs. Turns on rectangular
        /// selection, drag and drop, control-character boxes and current-line highlighting.
        /// Scrolling stops at the last line.
        /// </summary>
        private void ConfigureEditorOptions()
        {
            var options = PythonScriptEditor.Options;
            options.EnableHyperlinks = false;
            options.EnableEmailHyperlinks = false;
            options.EnableVirtualSpace = false;
            options.ShowSpaces = false;
            options.ShowTabs = false;
            options.ShowEndOfLine = false;
            options.EnableRectangularSelection = true;
            options.EnableTextDragDrop = true;
            options.AllowScrollBelowDocument = false;
            options.ShowBoxForControlCharacters = true;

            options.HighlightCurrentLine = true;
        }

        private void ConfigureKeyboardShortcuts()
        {
            // Ctrl+Space opens completion on demand. It still shows nothing unless the caret sits
            // inside or just after a word.
            PythonScriptEditor.TextArea.InputBindings.Add(new KeyBinding(
                new RelayCommand(() => ShowCompletionWindow()),
                new KeyGesture(Key.Space, ModifierKeys.Control)));

            // Ctrl+S saves through the view model's model object. An empty editor is not saved.
            PythonScriptEditor.TextArea.InputBindings.Add(new KeyBinding(
                new RelayCommand(() => SaveScriptToFile()),
                new KeyGesture(Key.S, ModifierKeys.Control)));

            PythonScriptEditor.TextArea.InputBindings.Add(new KeyBinding(
                new RelayCommand(() => modernSearchPanel?.Open()),
                new KeyGesture(Key.F, ModifierKeys.Control)));
        }

        /// <summary>
        /// Dark background with light foreground, grey line numbers, blue selection and a slightly
        /// lighter current-line band. The syntax colours are applied last, on top of these base
        /// brushes.
        /// </summary>
        private void ConfigureVSCodeTheme()
        {
            // 使用 VS Code Dark+ 配色方案
            PythonScriptEditor.Background = new SolidColorBrush(Color.FromRgb(30, 30, 30));
            PythonScriptEditor.Foreground = new SolidColorBrush(Color.FromRgb(212, 212, 212));
            PythonScriptEditor.LineNumbersForeground = new SolidColorBrush(Color.FromRgb(133, 133, 133));

            PythonScriptEditor.TextArea.SelectionBrush = new SolidColorBrush(Color.FromRgb(86, 156, 214));
            PythonScriptEditor.TextArea.SelectionBorder = new Pen(new SolidColorBrush(Color.FromRgb(86, 156, 214)), 1);

            PythonScriptEditor.TextArea.TextView.CurrentLineBackground = new SolidColorBrush(Color.FromRgb(55, 55, 55));

            ConfigureSyntaxHighlighting();
        }

        /// <summary>
        /// Asks the shared highlighting manager for a definition called Python. If none is
        /// registered, it falls back to the C# definition, and in that case no custom colours are
        /// applied. If neither exists, the editor keeps plain text.
        /// </summary>
        private void ConfigureSyntaxHighlighting()
        {
            try
            {
                var pythonDefinition = HighlightingManager.Instance.GetDefinition("Python");
                if (pythonDefinition != null)
                {
                    PythonScriptEditor.SyntaxHighlighting = pythonDefinition;
                    ConfigurePythonHighlightingColors(pythonDefinition);
                }
                else
                {
                    var defaultHighlighting = HighlightingManager.Instance.GetDefinition("C#");
                    if (defaultHighlighting != null)
                    {
                        PythonScriptEditor.SyntaxHighlighting = defaultHighlighting;
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Grammar highlighting setting failed: {ex.Message}");
            }
        }

        /// <summary>
        /// Named colours are looked up by name, and a name the definition does not contain returns
        /// null and is skipped. Listing both Keyword and Keywords, and both Number and
        /// NumberLiteral, lets whichever naming the definition uses pick up the colour.
        /// </summary>
        private void ConfigurePythonHighlightingColors(IHighlightingDefinition highlighting)
        {
            try
            {
                var colorMappings = new Dictionary<string, Color>
                {
                    {"Keywords", Color.FromRgb(139, 233, 253)},
                    {"String", Color.FromRgb(255, 184, 108)},
                    {"Comment", Color.FromRgb(106, 153, 85)},
                    {"NumberLiteral", Color.FromRgb(241, 255, 128)},
                    {"MethodCall", Color.FromRgb(180, 230, 138)},
                    {"Keyword", Color.FromRgb(139, 233, 253)},
                    {"Number", Color.FromRgb(241, 255, 128)},
                    {"Function", Color.FromRgb(130, 219, 244)},
                    {"Type", Color.FromRgb(255, 121, 198)},
                    {"Operator", Color.FromRgb(200, 200, 200)},
                    {"Variable", Color.FromRgb(220, 220, 220)},
                    {"Identifier", Color.FromRgb(220, 220, 220)}
                };

                foreach (var colorMapping in colorMappings)
                {
                    var namedColor = highlighting.GetNamedColor(colorMapping.Key);
                    if (namedColor != null)
                    {
                        namedColor.Foreground = new SimpleHighlightingBrush(colorMapping.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Failed to configure Python syntax highlight color:{ex.Message}");
            }
        }

        /// <summary>
        /// The bracket options are set through reflection, by property name, so this compiles even
        /// if the editor types have no such properties. When a property is missing or is not bool,
        /// nothing happens.
        /// </summary>
        private void ConfigureBracketMatching()
        {
            try
            {
                PythonScriptEditor.TextArea.TextView.Options.HighlightCurrentLine = true;

                // 使用反射还没有加入匹配的属性
                var textArea = PythonScriptEditor.TextArea;
                var textView = PythonScriptEditor.TextArea.TextView;

                SetPropertyValue(textArea, "BracketMatching", true);
                SetPropertyValue(textView, "BracketHighlighting", true);
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Parenthesical pairing configuration failed:{ex.Message}");
            }
        }

        /// <summary>
        /// Registers the word-highlight triggers: double-click, selection change and a click in the
        /// text view. It adds Esc, F3 and Shift+F3 bindings, then builds the context menu and hooks
        /// code analysis. The analysis run made here at construction finds an empty editor and
        /// returns early.
        /// </summary>
        private void ConfigureTextHighlighting()
        {
            try
            {
                // Alpha 80 out of 255 gives roughly 31 percent opacity, so the text under a
                // highlight stays readable.
                highlightBrush = new SimpleHighlightingBrush(Color.FromArgb(80, 255, 255, 0));

                // 注册双击事件（鼠标）
                PythonScriptEditor.TextArea.MouseDoubleClick += TextArea_MouseDoubleClick;

                // 注册选择变化事件
                PythonScriptEditor.TextArea.SelectionChanged += TextArea_SelectionChanged;

                // 添加鼠标单击事件处理（用于单击取消高亮）
                PythonScriptEditor.TextArea.TextView.MouseLeftButtonDown += TextView_MouseLeftButtonDown;

                // 注册ESC键取消高亮
                PythonScriptEditor.TextArea.InputBindings.Add(new KeyBinding(
                    new RelayCommand(() => ClearAllHighlights()),
                    new KeyGesture(Key.Escape)));

                // 注册F3键跳转下一个高亮
                PythonScriptEditor.TextArea.InputBindings.Add(new KeyBinding(
                    new RelayCommand(() => JumpToNextHighlight()),
                    new KeyGesture(Key.F3)));

                // 注册Shift+F3键跳转上一个高亮
                PythonScriptEditor.TextArea.InputBindings.Add(new KeyBinding(
                    new RelayCommand(() => JumpToPreviousHighlight()),
                    new KeyGesture(Key.F3, ModifierKeys.Shift)));

                // Built here, inside the same try, so a failure in either call is logged under the
                // text-highlighting warning.
                ConfigureContextMenu();
                ConfigureCodeAnalysis();
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Text highlighting configuration failed:{ex.Message}");
            }
        }

        /// <summary>
        /// The menu is built once. ContextMenu_Opened adjusts its items each time it opens.
        /// </summary>
        private void ConfigureContextMenu()
        {
            try
            {
                ContextMenu contextMenu = new ContextMenu();

                //清除高亮菜单项
                MenuItem clearHighlightMenuItem = new MenuItem      
                {        
                    Header = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.ClearHighlight"),
                    InputGestureText = "ESC"
                };
                // Esc and this item both call ClearAllHighlights. That removes every marker and
                // resets all highlight state, whether or not the highlight was temporary.
                clearHighlightMenuItem.Click += (sender, e) => ClearAllHighlights();
                contextMenu.Items.Add(clearHighlightMenuItem);

                // 添加分隔线
                contextMenu.Items.Add(new Separator());

                //代码分析菜单项
                MenuItem analyzeCodeMenuItem = new MenuItem
                {
                    Header = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.AnalyzeCodeGain")
                };
                analyzeCodeMenuItem.Click += (sender, e) => AnalyzeCode();
                contextMenu.Items.Add(analyzeCodeMenuItem);

                //启用/禁用代码分析
                MenuItem toggleAnalysisMenuItem = new MenuItem
                {
                    Header = isCodeAnalysisEnabled ? DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.DisableCodeAnalysis")
                                                   : DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.EnableCodeAnalysis")
                };
                // The lambda captures the item itself so it can swap its caption between the
                // enable and disable texts. Turning analysis back on reruns it at once. Turning it
                // off leaves the last name lists and status in place.
                toggleAnalysisMenuItem.Click += (sender, e) =>
                {
                    isCodeAnalysisEnabled = !isCodeAnalysisEnabled;
                    toggleAnalysisMenuItem.Header = isCodeAnalysisEnabled ? DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.DisableCodeAnalysis") :
                                                                            DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.EnableCodeAnalysis");
                    if (isCodeAnalysisEnabled)
                    {
                        AnalyzeCode();
                    }
                };
                contextMenu.Items.Add(toggleAnalysisMenuItem);

                // 设置为编辑器的上下文菜单
                PythonScriptEditor.ContextMenu = contextMenu;

                // 添加菜单打开事件处理，用于动态更新菜单状态
                contextMenu.Opened += ContextMenu_Opened;
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Right click menu configuration failed:{ex.Message}");
            }
        }

        /// <summary>
        /// Adds a second TextEntered handler next to the completion one, so each typed character is
        /// checked both for completion and for a newline that should trigger analysis.
        /// </summary>
        private void ConfigureCodeAnalysis()
        {
            try
            {
                // 监听文本变化以进行实时代码分析
                PythonScriptEditor.TextArea.TextEntered += TextArea_TextEnteredForAnalysis;

                // 初始化代码分析
                AnalyzeCode();
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"代码分析配置失败:{ex.Message}");
            }
        }

        /// <summary>
        /// Only a typed line break triggers analysis. Edits within a line, or pasted text, refresh
        /// the name lists only at the next Enter, the menu command, the toggle or the next load.
        /// </summary>
        private void TextArea_TextEnteredForAnalysis(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // 在输入换行符或特定分隔符时触发代码分析
                if (e.Text == "\r" || e.Text == "\n")
                {
                    if (isCodeAnalysisEnabled)
                    {
                        // Deferred at Background priority, so the newline is in the document
                        // before the text is read.
                        PythonScriptEditor.Dispatcher.BeginInvoke(
                            System.Windows.Threading.DispatcherPriority.Background,
                            new Action(() => AnalyzeCode()));
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Code analysis event handling failed:{ex.Message}");
            }
        }

        /// <summary>
        /// Rebuilds the three name lists from scratch on each call and then reports the counts. An
        /// empty editor returns before the clear, so the lists keep their previous contents in that
        /// case.
        /// </summary>
        private void AnalyzeCode()
        {
            try
            {
                if (!isCodeAnalysisEnabled)
                    return;

                string code = PythonScriptEditor.Text;
                if (string.IsNullOrEmpty(code))
                    return;

                definedVariables.Clear();
                definedFunctions.Clear();
                definedClasses.Clear();

                AnalyzePythonCode(code);
                UpdateCodeAnalysisStatus();
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Code analysis failed:{ex.Message}");
            }
        }

        /// <summary>
        /// Splitting on newline leaves a carriage return at the end of CRLF lines, and Trim removes
        /// it. Blank lines and lines that start with a comment mark are skipped. Every other line
        /// goes through all four analyzers, so each line is looked at on its own and constructs
        /// spread over several lines are not joined.
        /// </summary>
        private void AnalyzePythonCode(string code)
        {
            try
            {
                var lines = code.Split('\n');
                foreach (var line in lines)
                {
                    var trimmedLine = line.Trim();

                    if (string.IsNullOrEmpty(trimmedLine) || trimmedLine.StartsWith("#"))
                        continue;

                    AnalyzeVariableDefinition(trimmedLine);
                    AnalyzeFunctionDefinition(trimmedLine);
                    AnalyzeClassDefinition(trimmedLine);
                    AnalyzeImportStatement(trimmedLine);
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Python code analysis failed:{ex.Message}");
            }
        }

        /// <summary>
        /// Each pattern is tried on the same line, and every pattern that matches contributes its
        /// capture groups. Example: for "a, b = 1, 2", the first pattern fails because a comma
        /// follows a, and the second captures a and b. Both are then rejected by
        /// IsValidVariableName for being one character long. For "count: int = 0", the third and
        /// fourth patterns both capture count, and Contains keeps one copy.
        /// </summary>
        private void AnalyzeVariableDefinition(string line)
        {
            try
            {
                var patterns = new[]
                {
                    @"^\s*(\w+)\s*=",
                    @"^\s*(\w+)\s*,\s*(\w+)\s*=",
                    @"^\s*(\w+)\s*:\s*",
                    @"^\s*(\w+)\s*:\s*\w+\s*=",
                                    @"^\s*(\w+)\s*,\s*(\w+)\s*:\s*",
                    @"^\s*(\w+)\s*,\s*(\w+)\s*:\s*\w+\s*="
                };

                foreach (var pattern in patterns)
                {
                    var match = System.Text.RegularExpressions.Regex.Match(line, pattern);
                    if (match.Success)
                    {
                        // Group 0 is the whole match, so the loop starts at 1 to read only the
                        // captured names.
                        for (int i = 1; i < match.Groups.Count; i++)
                        {
                            var varName = match.Groups[i].Value.Trim();
                            // Names shorter than two characters, keywords and non-identifiers are
                            // dropped. Example: "i = 0" adds nothing, and "else:" matches the
                            // annotation pattern but is rejected as a keyword.
                            if (IsValidVariableName(varName) && !definedVariables.Contains(varName))
                            {
                                definedVariables.Add(varName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Variable definition analysis failed:{ex.Message}");
            }
        }

        /// <summary>
        /// The first pattern needs def at the start of the trimmed line, so "async def fetch(" is
        /// caught only by the second pattern, which captures fetch.
        /// </summary>
        private void AnalyzeFunctionDefinition(string line)
        {
            try
            {
                var patterns = new[]
                {
                    @"^\s*def\s+(\w+)\s*\(",
                    @"^\s*async\s+def\s+(\w+)\s*\(",
                    @"^\s*@\w+\s*\n\s*def\s+(\w+)\s*\("
                };

                foreach (var pattern in patterns)
                {
                    var match = System.Text.RegularExpressions.Regex.Match(line, pattern);
                    if (match.Success)
                    {
                        var funcName = match.Groups[1].Value.Trim();
                        if (IsValidVariableName(funcName) && !definedFunctions.Contains(funcName))
                        {
                            definedFunctions.Add(funcName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Function definition analysis failed:{ex.Message}");
            }
        }

        /// <summary>
        /// The first pattern matches every class line, so the other two only find the same name
        /// again. The Contains check then keeps a single entry.
        /// </summary>
        private void AnalyzeClassDefinition(string line)
        {
            try
            {
                var patterns = new[]
                {
                    @"^\s*class\s+(\w+)",
                    @"^\s*class\s+(\w+)\s*\(",
                    @"^\s*class\s+(\w+)\s*:"
                };

                foreach (var pattern in patterns)
                {
                    var match = System.Text.RegularExpressions.Regex.Match(line, pattern);
                    if (match.Success)
                    {
                        var className = match.Groups[1].Value.Trim();
                        if (IsValidVariableName(className) && !definedClasses.Contains(className))
                        {
                            definedClasses.Add(className);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Class definition analysis failed:{ex.Message}");
            }
        }

        /// <summary>
        /// Imported names are stored among the variables. Example: "import os.path" captures os,
        /// and "import numpy as np" captures numpy but not np. For "from pkg import alpha, beta",
        /// the second pattern adds alpha and the third adds alpha and beta, and the duplicate alpha
        /// is skipped.
        /// </summary>
        private void AnalyzeImportStatement(string line)
        {
            try
            {
                var patterns = new[]
                {
                    @"^\s*import\s+(\w+)",
                    @"^\s*from\s+\w+\s+import\s+(\w+)",
                    @"^\s*from\s+\w+\s+import\s+(\w+)\s*,\s*(\w+)"
                };

                foreach (var pattern in patterns)
                {
                    var match = System.Text.RegularExpressions.Regex.Match(line, pattern);
                    if (match.Success)
                    {
                        for (int i = 1; i < match.Groups.Count; i++)
                        {
                            var moduleName = match.Groups[i].Value.Trim();
                            if (IsValidVariableName(moduleName) && !definedVariables.Contains(moduleName))
                            {
                                definedVariables.Add(moduleName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Import statement analysis failed:{ex.Message}");
            }
        }

        /// <summary>
        /// Accepts ASCII identifiers of two or more characters that are not on the keyword list.
        /// Example: "_x" and "total" pass, "x" fails on length, "None" fails as a keyword, and a
        /// name with non-ASCII letters fails the final regex. The keyword array is built anew on
        /// each call.
        /// </summary>
        private bool IsValidVariableName(string name)
        {
            if (string.IsNullOrEmpty(name) || name.Length < 2)
                return false;

            string[] pythonKeywords = {
                "False", "None", "True", "and", "as", "assert", "break", "class", "continue",
                "def", "del", "elif", "else", "except", "finally", "for", "from", "global",
                "if", "import", "in", "is", "lambda", "nonlocal", "not", "or", "pass",
                "raise", "return", "try", "while", "with", "yield"
            };

            if (pythonKeywords.Contains(name))
                return false;

            return System.Text.RegularExpressions.Regex.IsMatch(name, @"^[a-zA-Z_][a-zA-Z0-9_]*$");
        }

        /// <summary>
        /// The counts are shown only when at least one name was found. They go through
        /// ShowSearchStatus, so they show for three seconds before UpdateStatusBar puts the caret
        /// line back.
        /// </summary>
        private void UpdateCodeAnalysisStatus()
        {
            try
            {
                int totalItems = definedVariables.Count + definedFunctions.Count + definedClasses.Count;
                if (totalItems > 0)
                {
                    ShowSearchStatus($"{string.Format(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.CodeAnalysis"), definedVariables.Count, definedFunctions.Count, definedClasses.Count)}");
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Failed to update code analysis status:{ex.Message}");
            }
        }

        /// <summary>
        /// Runs each time the menu opens. It first removes menu items whose caption contains the
        /// translated match-item or delimiter text, then appends the next and previous jump items,
        /// but only while highlights exist.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu is the sender because this handler is attached to the menu's own Opened
                // event. Any other sender just returns.
                var contextMenu = sender as ContextMenu;
                if (contextMenu == null)
                    return;

                // 移除高级匹配相关菜单项（如果存在）
                var matchMenuItems = contextMenu.Items.OfType<MenuItem>()
                    .Where(item => item.Header.ToString().Contains(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.MatchItem")) ||
                                    item.Header.ToString().Contains(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.Delimiter"))).ToList();

                foreach (var item in matchMenuItems)
                {
                    contextMenu.Items.Remove(item);
                }

                // 如果有高亮，添加高亮跳转菜单项
                if (highlightedMarkers.Count > 0)
                {
                    // 添加分隔符
                    contextMenu.Items.Add(new Separator());

                    // 添加下一个高亮跳转菜单项
                    MenuItem nextHighlightMenuItem = new MenuItem
                    {
                        Header = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.NextMatchItem"),
                        InputGestureText = "F3"
                    };
                    // Same actions as F3 and Shift+F3, offered here for mouse use.
                    nextHighlightMenuItem.Click += (s, args) => JumpToNextHighlight();
                    contextMenu.Items.Add(nextHighlightMenuItem);

                    // 添加上一个高亮跳转菜单项
                    MenuItem prevHighlightMenuItem = new MenuItem
                    {
                        Header = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.LastMatchItem"),
                        InputGestureText = "Shift+F3"
                    };
                    prevHighlightMenuItem.Click += (s, args) => JumpToPreviousHighlight();
                    contextMenu.Items.Add(prevHighlightMenuItem);
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Right click menu update failed:{ex.Message}");
            }
        }

        /// <summary>
        /// Double-click highlight. The mouse point is turned into a line and column, then into a
        /// document offset. The word is found by scanning outward from that offset in both
        /// directions. Words of one character are ignored.
        /// </summary>
        private void TextArea_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                var position = PythonScriptEditor.GetPositionFromPoint(e.GetPosition(PythonScriptEditor));
                if (position.HasValue)
                {
                    int offset = PythonScriptEditor.Document.GetLineByNumber(position.Value.Line).Offset + position.Value.Column;
                    string word = GetWordAtOffset(offset);
                    if (!string.IsNullOrEmpty(word) && word.Length > 1)
                    {
                        // 双击高亮是临时操作，与搜索面板独立

                        // 如果当前有临时高亮，先清除
                        if (isTemporaryHighlight)
                        {
                            ClearTemporaryHighlight();
                        }

                        // 设置临时高亮状态
                        isTemporaryHighlight = true;
                        temporaryHighlightText = string.Empty;
                        lastHighlightedText = word;

                        // 高亮所有匹配项
                        HighlightAllOccurrences(word);

                        // 显示匹配数量
                        ShowSearchStatus(string.Format(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.TextMacthMsg"), GetHighlightCount(), word));
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Double click highlighting failed:{ex.Message}");
            }
        }

        /// <summary>
        /// Lets the user pick a custom virtual environment folder. A folder is accepted only if it
        /// has Lib, Scripts and Include subfolders, which is the layout a Windows virtual
        /// environment uses. Otherwise a message box explains the problem and the view model is
        /// left unchanged.
        /// </summary>
        private void BrowseVenvPathButton_Click(object sender, RoutedEventArgs e)
        {
            // Fetched before the try, so the catch block can also report errors through it.
            var messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();

            try
            {
                var folderDialog = new System.Windows.Forms.FolderBrowserDialog
                {
                    Description = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.SelectEnviromentFolder"),
                    ShowNewFolderButton = false
                };

                if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string selectedPath = folderDialog.SelectedPath;

                    string libPath = System.IO.Path.Combine(selectedPath, "Lib");
                    string scriptsPath = System.IO.Path.Combine(selectedPath, "Scripts");
                    string includePath = System.IO.Path.Combine(selectedPath, "Include");

                    if (System.IO.Directory.Exists(libPath) &&
                        System.IO.Directory.Exists(scriptsPath) &&
                        System.IO.Directory.Exists(includePath))
                    {
                        if (DataContext is PythonScriptViewModel vm)
                        {
                            vm.CustomVenvPath = selectedPath;
                            // Refreshed explicitly as well, so the info text shows the new path
                            // even if the view model raises no change notification.
                            UpdateEnvironmentInfo();
                        }
                    }
                    else
                    {
                        messageBoxService.ShowMessageBox(
                            DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.SelectEnviromentErrorTitle"),
                            DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.SelectEnviromentErrorMsg1") + "\n" + DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.SelectEnviromentErrorMsg2"),
                            MessageBoxButtonEnum.Ok);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the dialog itself, is shown to the user rather
                // than logged.
                messageBoxService.ShowMessageBox(
                    DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Error"),                // Error
                    string.Format(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.SelectEnviromentExceptionMsg"), ex.Message),
                    MessageBoxButtonEnum.Ok);
            }
        }

        /// <summary>
        /// Builds a two-line description. The first line names the environment type using its
        /// translated enum description. The second line depends on the type, and for Custom it
        /// shows either the chosen path or a prompt to pick one. Any other enum value gets only the
        /// first line.
        /// </summary>
        private void UpdateEnvironmentInfo()
        {
            try
            {
                if (DataContext is PythonScriptViewModel vm)
                {
                    string infoText = string.Format(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.EnviromentType"),
                                                    DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate(DALMELIO.Infrastructure.Utilities.EnumDescriptionHelper.GetTranslaterDescription(vm.SelectedEnvironmentType)));

                    switch (vm.SelectedEnvironmentType)
                    {
                        case PythonEnvironmentType.BuiltIn:
                            infoText += "\n";
                            infoText += DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.UseInteralEnv");
                            break;
                        case PythonEnvironmentType.Project:
                            infoText += "\n";
                            infoText += DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.UseZALNOVIOEnv");
                            break;
                        case PythonEnvironmentType.Custom:
                            infoText += "\n";
                            if (!string.IsNullOrEmpty(vm.CustomVenvPath))
                            {
                                infoText += string.Format(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.UserDefinePath"), vm.CustomVenvPath);
                            }
                            else
                            {
                                infoText += DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.PleaseSelectUserDefinePath");
                            }
                            break;
                    }

                    EnvironmentInfoText.Text = infoText;

                    // Called last, so the radio buttons always match the same view-model state the
                    // text was built from.
                    RefreshRadioButtonStates(vm);
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Failed to update environment information:{ex.Message}");
            }
        }

        /// <summary>
        /// Mirrors the view model's three selection flags onto the radio buttons. Setting IsChecked
        /// to true can raise the Checked handlers below, which write the same environment type back
        /// into the view model.
        /// </summary>
        private void RefreshRadioButtonStates(PythonScriptViewModel viewModel)
        {
            try
            {
                BuiltInEnvironmentRadio.IsChecked = viewModel.IsBuiltInEnvironmentSelected;
                ProjectEnvironmentRadio.IsChecked = viewModel.IsProjectEnvironmentSelected;
                CustomEnvironmentRadio.IsChecked = viewModel.IsCustomEnvironmentSelected;

                if (RunningLog.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.UI, "PythonScript", $"Update radio button status - Internal: {BuiltInEnvironmentRadio.IsChecked}, ZALNOVIO: {ProjectEnvironmentRadio.IsChecked}, UserDefine: {CustomEnvironmentRadio.IsChecked}");
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Failed to update environment information:{ex.Message}");
            }
        }

        /// <summary>
        /// Writes the choice to the view model. If the view model announces the change,
        /// ViewModel_PropertyChanged then rebuilds the info text and radio states.
        /// </summary>
        private void BuiltInEnvironmentRadio_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataContext is PythonScriptViewModel vm)
                {
                    vm.SelectedEnvironmentType = PythonEnvironmentType.BuiltIn;
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Failed to set the built-in environment:{ex.Message}");
            }
        }

        /// <summary>
        /// Same flow as the built-in handler, for the project environment.
        /// </summary>
        private void ProjectEnvironmentRadio_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataContext is PythonScriptViewModel vm)
                {
                    vm.SelectedEnvironmentType = PythonEnvironmentType.Project;
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Failed to set up project environment:{ex.Message}");
            }
        }

        /// <summary>
        /// Same flow, for the custom environment. The info text then asks for a path until one is
        /// chosen with the browse button.
        /// </summary>
        private void CustomEnvironmentRadio_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataContext is PythonScriptViewModel vm)
                {
                    vm.SelectedEnvironmentType = PythonEnvironmentType.Custom;
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Failed to set custom environment:{ex.Message}");
            }
        }

        /// <summary>
        /// Shows the global and local environment status in one dialog and asks whether to force a
        /// sync. On Yes it syncs every instance through GlobalEnvironmentManager, refreshes this
        /// view's info and confirms. With debug logging on, both status strings are also logged,
        /// whatever the answer.
        /// </summary>
        private void DebugSyncButton_Click(object sender, RoutedEventArgs e)
        {
            var messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
            
            try
            {
                if (DataContext is PythonScriptViewModel vm)
                {
                    string globalStatus = GlobalEnvironmentManager.GetEnvironmentStatus();
                    string localStatus = vm.GetCurrentEnvironmentStatus();

                    string message = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.DebugButtonState1") + "\n" + globalStatus + "\n" +
                                        DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.DebugButtonState1") + "\n" + localStatus + "\n";

                    // 询问是否强制同步
                    var result = messageBoxService.ShowMessageBox(
                        DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.DebugEnviroment"),
                        message + DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.DebugEnviromentMsg"),
                        MessageBoxButtonEnum.YesNo);

                    if (result == MessageBoxResultExtend.Yes)
                    {
                        // Runs before UpdateEnvironmentInfo so the refreshed text reflects the
                        // synced state.
                        GlobalEnvironmentManager.ForceSyncAllInstances();
                        UpdateEnvironmentInfo();
                        messageBoxService.ShowMessageBox(
                            DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.DebugSyncDone"),
                            message + DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.DebugSyncAll"),
                            MessageBoxButtonEnum.Ok);
                    }

                    if (RunningLog.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.UI, "PythonScript", $"Debug sync status - Global: {globalStatus}, Local: {localStatus}");
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Debug sync status failed: {ex.Message}");
                messageBoxService.ShowMessageBox(
                    DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Error"),
                    string.Format(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.DebugFailed"),
                                    ex.Message),
                    MessageBoxButtonEnum.Ok);
            }
        }

        /// <summary>
        /// Selection-driven highlight. The selected text is captured now, but the highlight is
        /// built later at Background priority, after the selection has settled. A word that is
        /// already highlighted is not rebuilt. An empty selection clears a temporary highlight.
        /// </summary>
        private void TextArea_SelectionChanged(object? sender, EventArgs e)
        {
            try
            {
                string currentSelection = PythonScriptEditor.SelectedText;
                if (!string.IsNullOrEmpty(currentSelection) && IsValidWord(currentSelection))
                {
                    PythonScriptEditor.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Background,
                        new Action(() =>
                        {
                            // The second half of the condition already implies
                            // isTemporaryHighlight. In effect this reads: no temporary highlight
                            // yet, or a different word than the one currently highlighted.
                            if (!isTemporaryHighlight || (isTemporaryHighlight && currentSelection != lastHighlightedText))
                            {
                                isTemporaryHighlight = true;
                                temporaryHighlightText = string.Empty;
                                HighlightAllOccurrences(currentSelection);
                                lastHighlightedText = currentSelection;
                            }
                        }));
                }
                else if (string.IsNullOrEmpty(currentSelection) && isTemporaryHighlight)
                {
                    PythonScriptEditor.Dispatcher.BeginInvoke(
                        System.Windows.Threading.DispatcherPriority.Background,
                        new Action(() => ClearTemporaryHighlight()));
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Selection of change highlight processing failed: {ex.Message}");
            }
        }

        /// <summary>
        /// The clear is posted rather than run here, because during mouse-down the selection has
        /// not been updated yet. The deferred check reads the selection after the click has been
        /// handled.
        /// </summary>
        private void TextView_MouseLeftButtonDown(object? sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                PythonScriptEditor.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new Action(() => CheckAndClearTemporaryHighlight()));
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Mouse click event processing failed:{ex.Message}");
            }
        }

        /// <summary>
        /// Post-click state machine. If nothing is selected, a temporary highlight is dropped. If a
        /// new valid word is selected, everything is cleared and that word is highlighted. If the
        /// same word is still selected, the markers stay and an info line is logged.
        /// </summary>
        private void CheckAndClearTemporaryHighlight()
        {
            try
            {
                string currentSelection = PythonScriptEditor.SelectedText;

                if (string.IsNullOrEmpty(currentSelection))
                {
                    if (isTemporaryHighlight)
                    {
                        ClearTemporaryHighlight();
                    }
                }
                else
                {
                    if (IsValidWord(currentSelection))
                    {
                        if (!isTemporaryHighlight || (isTemporaryHighlight && currentSelection != lastHighlightedText))
                        {
                            // 强制清除所有高亮，确保干净的状态
                            ClearAllHighlights();

                            isTemporaryHighlight = true;
                            temporaryHighlightText = string.Empty;
                            HighlightAllOccurrences(currentSelection);
                            lastHighlightedText = currentSelection;
                        }
                        else if (isTemporaryHighlight && currentSelection == lastHighlightedText)
                        {
                            RunningLog.WriteInfo(VPModule.UI, "PythonScript", $"Select the same text and keep the existing temporary highlight: '{currentSelection}'");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Checking temporary highlighting failed:{ex.Message}");
            }
        }

        /// <summary>
        /// Unlike ClearAllHighlights, this acts only while a temporary highlight is active, and it
        /// also shows a cancelled message. Both remove every marker, because all markers in the
        /// list belong to the single current highlight.
        /// </summary>
        private void ClearTemporaryHighlight()
        {
            if (isTemporaryHighlight)
            {
                try
                {
                    var textView = PythonScriptEditor.TextArea.TextView;

                    foreach (var marker in highlightedMarkers)
                    {
                        textView.BackgroundRenderers.Remove(marker);
                    }
                    highlightedMarkers.Clear();

                    isTemporaryHighlight = false;
                    temporaryHighlightText = string.Empty;
                    lastHighlightedText = string.Empty;

                    // The text view must be invalidated, or the removed renderers stay painted
                    // until the next redraw.
                    textView.InvalidateVisual();
                    ShowSearchStatus(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.CancledHighLight"));
                    UpdateStatusBar();
                }
                catch (Exception ex)
                {
                    RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Clearing temporary highlight failed:{ex.Message}");
                }
            }
        }
                

        /// <summary>
        /// Expands outward from the offset over letters, digits and underscores within one line.
        /// Example: in "total = x_count + 1", an offset inside count walks back past the underscore
        /// and returns x_count. On punctuation, or between two spaces, it returns an empty string.
        /// An offset outside the document throws, and that ends in an empty string.
        /// </summary>
        private string GetWordAtOffset(int offset)
        {
            try
            {
                var document = PythonScriptEditor.Document;
                var line = document.GetLineByOffset(offset);
                var lineText = document.GetText(line);
                var relativeOffset = offset - line.Offset;

                int start = relativeOffset;
                while (start > 0 && IsWordChar(lineText[start - 1]))
                {
                    start--;
                }

                int end = relativeOffset;
                while (end < lineText.Length && IsWordChar(lineText[end]))
                {
                    end++;
                }

                return lineText.Substring(start, end - start);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Requires at least two characters, at least one letter or underscore, and no character
        /// other than letters, digits and underscores. Example: "42" fails for lack of a letter,
        /// "x1" passes, "a.b" fails on the dot. char.IsLetter accepts non-ASCII letters, which
        /// IsValidVariableName does not.
        /// </summary>
        private bool IsValidWord(string text)
        {
            if (string.IsNullOrEmpty(text) || text.Length < 2)
                return false;

            return text.Any(c => char.IsLetter(c) || c == '_') &&
                    text.All(c => char.IsLetterOrDigit(c) || c == '_');
        }

        /// <summary>
        /// Rebuilds the highlight for one word. It clears first, then scans the whole document
        /// case-insensitively and keeps only hits not touching a letter or digit on either side.
        /// Example: "count" in "count = counter + count" hits at 0, 8 and 18, and the hit at 8 is
        /// dropped because the next character is e, which leaves two markers.
        /// </summary>
        private void HighlightAllOccurrences(string searchText)
        {
            try
            {
                ClearAllHighlights();

                if (string.IsNullOrEmpty(searchText) || searchText.Length < 2)
                    return;

                var text = PythonScriptEditor.Document.Text;
                var searchLower = searchText.ToLowerInvariant();
                var textLower = text.ToLowerInvariant();
                int index = 0;

                while (true)
                {
                    index = textLower.IndexOf(searchLower, index, StringComparison.OrdinalIgnoreCase);
                    if (index == -1)
                        break;

                    // The document start and end count as spaces, so a hit at either edge is
                    // treated as bounded. Only letters and digits block a hit, so an underscore
                    // beside the word does not.
                    char prevChar = (index > 0) ? text[index - 1] : ' ';
                    char nextChar = (index + searchText.Length < text.Length) ? text[index + searchText.Length] : ' ';

                    if (!char.IsLetterOrDigit(prevChar) && !char.IsLetterOrDigit(nextChar))
                    {
                        var marker = new TextHighlightMarker(index, searchText.Length);
                        highlightedMarkers.Add(marker);
                    }

                    // Advancing by one rather than by the word length lets the search find hits
                    // that start inside an earlier hit.
                    index += 1;
                }

                var textView = PythonScriptEditor.TextArea.TextView;

                foreach (var marker in highlightedMarkers)
                {
                    textView.BackgroundRenderers.Add(marker);
                }

                textView.InvalidateVisual();
                // Set after the loop, because the ClearAllHighlights call at the top reset it to
                // false.
                isTemporaryHighlight = true;
                temporaryHighlightText = string.Empty;
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", "Highlighting text failed:" + ex.Message);
            }
        }

        /// <summary>
        /// Removes every marker from the text view and resets all highlight state regardless of how
        /// the highlight began. Esc, the menu item, Unloaded and each new highlight build all use
        /// it.
        /// </summary>
        private void ClearAllHighlights()
        {
            try
            {
                var textView = PythonScriptEditor.TextArea.TextView;

                foreach (var marker in highlightedMarkers)
                {
                    textView.BackgroundRenderers.Remove(marker);
                }
                highlightedMarkers.Clear();

                lastHighlightedText = string.Empty;
                isTemporaryHighlight = false;
                temporaryHighlightText = string.Empty;

                textView.InvalidateVisual();
                // Refreshes the status bar so the match count disappears together with the
                // markers.
                UpdateStatusBar();
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Clear highlight failed:{ex.Message}");
            }
        }

        private int GetHighlightCount()
        {
            return highlightedMarkers.Count;
        }

        /// <summary>
        /// Moves to the first marker strictly after the caret and wraps to the first marker in the
        /// document when none is after it. The status shows the marker's 1-based position in the
        /// list. Example: with markers at 0 and 18 and the caret at 5, the jump goes to 18 and
        /// shows 2.
        /// </summary>
        private void JumpToNextHighlight()
        {
            try
            {
                if (highlightedMarkers.Count == 0)
                    return;

                int currentOffset = PythonScriptEditor.CaretOffset;
                TextHighlightMarker? nextMarker = null;

                var nextMarkers = highlightedMarkers.Where(s => s.Offset > currentOffset).OrderBy(s => s.Offset);

                if (nextMarkers.Any())
                {
                    nextMarker = nextMarkers.FirstOrDefault();
                }
                else
                {
                    nextMarker = highlightedMarkers.OrderBy(s => s.Offset).First();
                }

                if (nextMarker != null)
                {
                    // The caret is moved before selecting, so BringCaretToView scrolls the chosen
                    // match into view.
                    PythonScriptEditor.CaretOffset = nextMarker.Offset;
                    PythonScriptEditor.Select(nextMarker.Offset, nextMarker.Length);
                    PythonScriptEditor.TextArea.Caret.BringCaretToView();

                    ShowSearchStatus(string.Format(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.JumpToMatchItem"), highlightedMarkers.IndexOf(nextMarker) + 1));
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Jumping to the next highlighted item failed:{ex.Message}");
            }
        }

        /// <summary>
        /// Moves to the nearest marker strictly before the reference point and wraps to the last
        /// one. When text is selected, the selection start is used. A previous jump leaves the
        /// match selected with its start equal to the marker offset, so the strict comparison steps
        /// past it. Example: with markers at 0 and 18 and 18 selected, the jump goes to 0, and the
        /// next one wraps to 18.
        /// </summary>
        private void JumpToPreviousHighlight()
        {
            try
            {
                if (highlightedMarkers.Count == 0)
                    return;

                int currentOffset = PythonScriptEditor.SelectionLength > 0 ? PythonScriptEditor.SelectionStart : PythonScriptEditor.CaretOffset;
                TextHighlightMarker? prevMarker = null;

                var prevMarkers = highlightedMarkers.Where(s => s.Offset < currentOffset).OrderByDescending(s => s.Offset);

                if (prevMarkers.Any())
                {
                    prevMarker = prevMarkers.FirstOrDefault();
                }
                else
                {
                    prevMarker = highlightedMarkers.OrderByDescending(s => s.Offset).First();
                }

                if (prevMarker != null)
                {
                    PythonScriptEditor.CaretOffset = prevMarker.Offset;
                    PythonScriptEditor.Select(prevMarker.Offset, prevMarker.Length);
                    PythonScriptEditor.TextArea.Caret.BringCaretToView();

                    ShowSearchStatus(string.Format(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.JumpToMatchItem"), highlightedMarkers.IndexOf(prevMarker) + 1));
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.UI, "PythonScript", $"Jumping to the previous highlighted item failed:{ex.Message}");
            }
        }

        /// <summary>
        /// Sets a bool property by name when it exists. A missing property, a non-bool property or
        /// an exception from the setter all leave the object untouched without any log.
        /// </summary>
        private void SetPropertyValue(object obj, string propertyName, object value)
        {
            try
            {
                var property = obj.GetType().GetProperty(propertyName);
                if (property != null && property.PropertyType == typeof(bool))
                {
                    property.SetValue(obj, value);
                }
            }
            catch
            {
            }
        }

        private void Caret_PositionChanged(object? sender, EventArgs e)
        {
            UpdateStatusBar();
        }

        /// <summary>
        /// Builds the position line from the caret, then appends the match count and the analysis
        /// counts only when they are non-zero. It also sets the file and general status from
        /// isTextChanged. It overwrites any transient message in StatusText.
        /// </summary>
        private void UpdateStatusBar()
        {
            var line = PythonScriptEditor.TextArea.Caret.Line;
            var column = PythonScriptEditor.TextArea.Caret.Column;
            string positionInfo = string.Format(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.StatusBarMsgLineCol"), line, column);

            if (highlightedMarkers.Count > 0)
            {
                positionInfo += string.Format(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.StatusBarMsgMatchItems"), highlightedMarkers.Count);
            }

            int totalItems = definedVariables.Count + definedFunctions.Count + definedClasses.Count;
            if (totalItems > 0)
            {
                positionInfo += string.Format(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.StatusBarMsgFile"), definedVariables.Count, definedFunctions.Count, definedClasses.Count);
            }

            PositionText.Text = positionInfo;

            if (isTextChanged)
            {
                FileStatusText.Text = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("UnSaved");
                StatusText.Text = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Editing");
            }
            else
            {
                FileStatusText.Text = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Saved");
                StatusText.Text = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Ready");
            }
        }

        /// <summary>
        /// While a non-empty completion list is open, typing anything other than a letter or digit,
        /// such as a space, dot or bracket, closes it before the character is inserted.
        /// </summary>
        private void TextArea_TextEntering(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            if (completionWindow != null && e.Text.Length > 0 && completionWindow.CompletionList.ListBox.Items.Count > 0)
            {
                if (!char.IsLetterOrDigit(e.Text[0]))
                {
                    completionWindow.Close();
                }
            }
        }
        /// <summary>
        /// A dot or an opening bracket asks for completion at once. A single letter waits 150 ms on
        /// a one-shot timer and then opens completion only if no popup is visible. Each letter
        /// starts its own timer, so fast typing queues several ticks, but the visibility check
        /// stops them from reopening a popup that is already open.
        /// </summary>
        private void TextArea_TextEntered(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            if (e.Text == ".")
            {
                ShowCompletionWindow();
            }
            else if (e.Text.Length == 1 && char.IsLetter(e.Text[0]))
            {
                var timer = new System.Windows.Threading.DispatcherTimer();
                timer.Interval = TimeSpan.FromMilliseconds(150);
                timer.Tick += (s, args) =>
                {
                    timer.Stop();
                    if (completionWindow == null || !completionWindow.IsVisible)
                    {
                        ShowCompletionWindow();
                    }
                };
                timer.Start();
            }
            else if (e.Text == "(")
            {
                ShowCompletionWindow();
            }
        }

        /// <summary>
        /// Builds a fresh popup each time. It closes any old one, styles the new one dark, and
        /// fills it from the analyzed names, a fixed keyword list, built-in functions and framework
        /// members, all filtered by a case-insensitive prefix match on the word at the caret.
        /// Example: the prefix "pr" yields print and property as keywords, plus print as a function
        /// entry.
        /// </summary>
        private void ShowCompletionWindow()
        {
            if (completionWindow != null)
            {
                completionWindow.Close();
            }

            completionWindow = new CompletionWindow(PythonScriptEditor.TextArea);

            completionWindow.WindowStyle = WindowStyle.None;
            completionWindow.AllowsTransparency = true;
            completionWindow.ResizeMode = ResizeMode.NoResize;
            completionWindow.Background = new SolidColorBrush(Color.FromRgb(45, 45, 45));
            completionWindow.Foreground = new SolidColorBrush(Color.FromRgb(212, 212, 212));
            completionWindow.BorderBrush = new SolidColorBrush(Color.FromRgb(60, 60, 60));
            completionWindow.BorderThickness = new Thickness(1);

            completionWindow.CompletionList.ListBox.Background = new SolidColorBrush(Color.FromRgb(45, 45, 45));
            completionWindow.CompletionList.ListBox.BorderBrush = new SolidColorBrush(Color.FromRgb(60, 60, 60));

            completionWindow.CompletionList.Background = new SolidColorBrush(Color.FromRgb(45, 45, 45));
            completionWindow.CompletionList.BorderBrush = new SolidColorBrush(Color.FromRgb(60, 60, 60));

            var completionData = completionWindow.CompletionList.CompletionData;

            // Read before anything is added, so every list filters against the same prefix.
            string currentWord = GetCurrentWord();

            AddDefinedVariablesToCompletion(completionData, currentWord);
            AddDefinedFunctionsToCompletion(completionData, currentWord);
            AddDefinedClassesToCompletion(completionData, currentWord);

            string[] pythonKeywords = {
                "def", "class", "if", "elif", "else", "for", "while", "try", "except",
                "finally", "with", "as", "import", "from", "return", "yield", "break",
                "continue", "pass", "raise", "assert", "del", "global", "nonlocal",
                "lambda", "and", "or", "not", "is", "in", "True", "False", "None",
                "self", "print", "len", "range", "list", "dict", "set", "tuple",
                "str", "int", "float", "bool", "type", "isinstance", "property",
                "staticmethod", "classmethod", "super", "init", "new", "slots",
                "abstractmethod", "dataclass", "enum", "functools", "itertools",
                "collections", "datetime", "json", "pickle", "sqlite3", "threading",
                "multiprocessing", "asyncio", "aiohttp", "requests", "numpy", "pandas",
                "matplotlib", "pytest"
            };

            foreach (var keyword in pythonKeywords)
            {
                // An empty prefix would let every keyword through, but the later check discards
                // the popup whenever the prefix is empty.
                if (string.IsNullOrEmpty(currentWord) || keyword.StartsWith(currentWord, StringComparison.OrdinalIgnoreCase))
                {
                    completionData.Add(new CompletionData(keyword, keyword, "Python关键字", "关键字"));
                }
            }

            string[] pythonFunctions = {
                "print", "len", "range", "enumerate", "zip", "map", "filter", "sorted",
                "reversed", "sum", "min", "max", "abs", "round", "pow", "divmod",
                "all", "any", "bin", "hex", "oct", "chr", "ord", "format", "str", "int", "float",
                "bool", "list", "tuple", "dict", "set", "frozenset", "bytes", "bytearray",
                "memoryview", "complex", "open", "read", "write", "close", "split",
                "join", "strip", "replace", "find", "index", "count", "startswith",
                "endswith", "upper", "lower", "title", "capitalize", "append", "extend",
                "insert", "remove", "pop", "clear", "copy", "sort", "reverse", "keys",
                "values", "items", "get", "update", "setdefault", "popitem", "fromkeys",
                "add", "discard", "union", "intersection", "difference", "symmetric_difference",
                "issubset", "issuperset", "isdisjoint", "frozenset", "defaultdict", "Counter",
                "deque", "namedtuple", "OrderedDict", "ChainMap", "UserDict", "UserList", "UserString"
            };

            foreach (var function in pythonFunctions)
            {
                if (string.IsNullOrEmpty(currentWord) || function.StartsWith(currentWord, StringComparison.OrdinalIgnoreCase))
                {
                    completionData.Add(new CompletionData(function + "()", function, DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.PythonFunction"), DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.InternalFunction")));
                }
            }

            string[] vpFunctions = {
                "DoProcess", "InputDataSet", "OutputDataSet", "GetReferencedData",
                "AddOutputItem"
            };

            foreach (var function in vpFunctions)
            {
                if (string.IsNullOrEmpty(currentWord) || function.StartsWith(currentWord, StringComparison.OrdinalIgnoreCase))
                {
                    completionData.Add(new CompletionData(function, function, DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.VPFunction"), DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.VPFramework")));
                }
            }

            // Both early exits close the popup and null the field before returning, so
            // completionWindow never points at a window that was never shown.
            if (completionData.Count == 0)
            {
                completionWindow.Close();
                completionWindow = null;
                return;
            }

            if (string.IsNullOrEmpty(currentWord) || currentWord.Length < 1)
            {
                completionWindow.Close();
                completionWindow = null;
                return;
            }

            completionWindow.Show();

            // Attached after Show. Once the user dismisses the popup, the field returns to null,
            // which the letter timer and TextEntering rely on.
            completionWindow.Closed += (sender, args) => { completionWindow = null; };
        }

        /// <summary>
        /// Adds analyzed variable and import names that start with the prefix, ignoring case. An
        /// empty prefix adds nothing.
        /// </summary>
        private void AddDefinedVariablesToCompletion(IList<DALMELIO.AvalonEdit.CodeCompletion.ICompletionData> completionData, string currentWord)
        {
            if (string.IsNullOrEmpty(currentWord) || currentWord.Length < 1)
                return;

            foreach (var variable in definedVariables)
            {
                if (variable.StartsWith(currentWord, StringComparison.OrdinalIgnoreCase))
                {
                    completionData.Add(new CompletionData(variable, variable, DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Variable"), DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Variable")));
                }
            }
        }

        /// <summary>
        /// Same filtering for names found after def or async def.
        /// </summary>
        private void AddDefinedFunctionsToCompletion(IList<DALMELIO.AvalonEdit.CodeCompletion.ICompletionData> completionData, string currentWord)
        {
            if (string.IsNullOrEmpty(currentWord) || currentWord.Length < 1)
                return;

            foreach (var function in definedFunctions)
            {
                if (function.StartsWith(currentWord, StringComparison.OrdinalIgnoreCase))
                {
                    completionData.Add(new CompletionData(function, function, DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Function"), DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Function")));
                }
            }
        }

        /// <summary>
        /// Same filtering for names found after class.
        /// </summary>
        private void AddDefinedClassesToCompletion(IList<DALMELIO.AvalonEdit.CodeCompletion.ICompletionData> completionData, string currentWord)
        {
            if (string.IsNullOrEmpty(currentWord) || currentWord.Length < 1)
                return;

            foreach (var className in definedClasses)
            {
                if (className.StartsWith(currentWord, StringComparison.OrdinalIgnoreCase))
                {
                    completionData.Add(new CompletionData(className, className, DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Class"), DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Class")));
                }
            }
        }

        /// <summary>
        /// Same outward scan as GetWordAtOffset, but starting at the caret. Example: with "pri"
        /// typed and the caret right after it, the scan walks back to the start of the word and
        /// returns pri. With the caret after a dot or a space, it returns an empty string.
        /// </summary>
        private string GetCurrentWord()
        {
            try
            {
                int offset = PythonScriptEditor.CaretOffset;
                var document = PythonScriptEditor.Document;
                var line = document.GetLineByOffset(offset);
                var lineText = document.GetText(line);
                var relativeOffset = offset - line.Offset;

                int start = relativeOffset;
                while (start > 0 && IsWordChar(lineText[start - 1]))
                {
                    start--;
                }

                int end = relativeOffset;
                while (end < lineText.Length && IsWordChar(lineText[end]))
                {
                    end++;
                }

                string word = lineText.Substring(start, end - start);

                // 确保返回的单词长度合理
                if (string.IsNullOrEmpty(word) || word.Length < 1)
                {
                    return string.Empty;
                }

                return word;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Shared word rule for the word-at-offset and caret-word scans. Digits count as word
        /// characters, so "x2" is read as one word.
        /// </summary>
        private bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        /// <summary>
        /// Saves when focus leaves the editor with unsaved edits, then marks the text as unchanged.
        /// The flag is cleared even if saving was skipped because the text was empty.
        /// </summary>
        private void PythonScriptEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            if (isTextChanged)
            {
                SaveScriptToFile();
                isTextChanged = false;
            }
        }

        /// <summary>
        /// Runs for user edits and for programmatic text sets. It marks the text dirty and drops
        /// any temporary highlight, since the marker offsets no longer fit the edited text. User
        /// edits are then pushed into the view model.
        /// </summary>
        private void PythonScriptEditor_TextChanged(object? sender, EventArgs e)
        {
            isTextChanged = true;

            // 文本改变时清除临时高亮
            if (highlightedMarkers.Count > 0 && isTemporaryHighlight)
            {
                ClearTemporaryHighlight();
            }

            // 同步文本到ViewModel（只在用户输入时同步，避免循环）
            if (DataContext is PythonScriptViewModel vm && vm.ScriptCode != PythonScriptEditor.Text && !isSystemGeneratedUpdate)
            {
                // This assignment raises the ScriptCode change, and ViewModel_PropertyChanged then
                // finds the texts equal and skips it.
                vm.ScriptCode = PythonScriptEditor.Text;
            }
        }

        /// <summary>
        /// Passes the editor text to the view model's model object to be saved. An empty editor, or
        /// a missing view model or model, leads to no save. Exceptions are shown in a message box.
        /// </summary>
        private void SaveScriptToFile()
        {
            try
            {
                string scriptCode = PythonScriptEditor.Text;
                if (!string.IsNullOrEmpty(scriptCode))
                {
                    if (DataContext is PythonScriptViewModel vm && vm.PyAtomModel != null)
                    {
                        vm.PyAtomModel.SaveUserCode(scriptCode);
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceManager.Instance.GetService<IMessageBoxService>()
                    .ShowMessageBox(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Error"), // Error
                                    string.Format(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.SaveScriptFailed"), ex.Message),
                                    MessageBoxButtonEnum.Ok);
            }
        }

        /// <summary>
        /// Replaces the type picker's choices with bool, double, int, string and object, plus an
        /// ellipsis entry that carries no type. The old collection is cleared before the new one is
        /// assigned.
        /// </summary>
        private void SelectTypeControl_Loaded(object sender, RoutedEventArgs e)
        {
            var selectTypeControl = sender as SelectTypeControl;
            if (selectTypeControl != null)
            {
                selectTypeControl.ItemsSource.Clear();
                selectTypeControl.ItemsSource = new ObservableCollection<TypeInfo>()
                {
                    new TypeInfo(typeof(bool).Name, typeof(bool)),
                    new TypeInfo(typeof(double).Name, typeof(double)),
                    new TypeInfo(typeof(int).Name, typeof(int)),
                    new TypeInfo(typeof(string).Name, typeof(string)),
                    new TypeInfo(typeof(object).Name, typeof(object)),
                    new TypeInfo("...", null)
                };
            }
        }

        /// <summary>
        /// Renaming is committed both on lost focus and on Enter. Both paths go through Rename.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Rename(sender as TextBox);
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Rename(sender as TextBox);
            }
        }

        /// <summary>
        /// The text box's DataContext is expected to be the reference input view model. The rename
        /// is sent only when the typed text differs from the current name, so pressing Enter and
        /// then losing focus renames once.
        /// </summary>
        private void Rename(TextBox? textBox)
        {
            var vm = textBox.DataContext as RefInputItemControlViewModel;

            string name = vm.Name;
            string text = textBox.Text;

            if (name == text)
                return;

            vm.Rename(textBox.Text);
        }

        /// <summary>
        /// Stops any pending status timer and shows the normal status line at once when the search
        /// panel closes.
        /// </summary>
        private void ModernSearchPanel_Closed(object? sender, EventArgs e)
        {
            if (_searchStatusTimer != null)
            {
                _searchStatusTimer.Stop();
            }
            UpdateStatusBar();
        }

        private void ModernSearchPanel_StatusMessageChanged(object? sender, string message)
        {
            ShowSearchStatus(message);
        }

        /// <summary>
        /// Puts a message in StatusText and schedules its removal. Found, not-found and error
        /// messages stay eight seconds and are replaced only if the search panel is not visible by
        /// then. Other messages are replaced after three seconds. An empty message is ignored, and
        /// the previous timer is stopped before a new one is created.
        /// </summary>
        public void ShowSearchStatus(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                if (_searchStatusTimer != null)
                {
                    _searchStatusTimer.Stop();
                }

                StatusText.Text = message;

                if (message.Contains(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.Found")) || 
                    message.Contains(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.NotFound")) ||
                    message.Contains(DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("Atom.PythonScript.SearchError")))
                {
                    _searchStatusTimer = new DispatcherTimer();
                    _searchStatusTimer.Interval = TimeSpan.FromSeconds(8);
                    _searchStatusTimer.Tick += (s, args) =>
                    {
                        // The lambda reads the field, which at tick time holds the timer that is
                        // ticking, because any earlier timer was stopped before the field was
                        // replaced.
                        _searchStatusTimer.Stop();
                        if (modernSearchPanel?.IsPanelVisible != true)
                        {
                            UpdateStatusBar();
                        }
                    };
                    _searchStatusTimer.Start();
                }
                else
                {
                    _searchStatusTimer = new DispatcherTimer();
                    _searchStatusTimer.Interval = TimeSpan.FromSeconds(3);
                    _searchStatusTimer.Tick += (s, args) =>
                    {
                        _searchStatusTimer.Stop();
                        UpdateStatusBar();
                    };
                    _searchStatusTimer.Start();
                }
            }
        }

    }
}
