/*
 * Handles the four window commands from ViewCommands for every UIElement by registering
 * class-level command bindings once, in the static constructor of a singleton. Each handler finds
 * the target window, taking the command parameter if it is a Window and otherwise the window that
 * contains the command's Source or OriginalSource. It changes the window only when its state
 * differs from the requested one.
 */
using System.Windows;
using System.Windows.Input;

namespace DALMELIO.Windows.Infrastructure;

public class ViewManager
{
    public static  ViewManager Instance { get; }

    /// <summary>
    /// Runs on first use of the type, for example reading Instance to call the empty Initialize;
    /// until then these commands get no handlers from here.
    /// </summary>
    static ViewManager()
    {
        Instance = new ViewManager();

        CommandManager.RegisterClassCommandBinding(typeof(UIElement),
            new CommandBinding(ViewCommands.MaximizeWindow, Instance.OnMaximizeWindow));

        CommandManager.RegisterClassCommandBinding(typeof(UIElement),
            new CommandBinding(ViewCommands.RestoreWindow, Instance.OnRestoreWindow));

        CommandManager.RegisterClassCommandBinding(typeof(UIElement),
            new CommandBinding(ViewCommands.MinimizeWindow, Instance.OnMinimizeWindow));

        CommandManager.RegisterClassCommandBinding(typeof(UIElement),
            new CommandBinding(ViewCommands.CloseWindow, Instance.OnCloseWindow));
    }

    private ViewManager()
    {
    }

    public void Initialize()
    {
    }

    /// <summary>
    /// These checks run inside the Executed handlers, so a command aimed at a window already in
    /// that state, or at no window, does nothing.
    /// </summary>
    private bool CanMaximizeWindow(ExecutedRoutedEventArgs args)
    {
        Window window = GetWindow(args);
        return window != null && window.WindowState != WindowState.Maximized;
    }

    private void OnMaximizeWindow(object sender, ExecutedRoutedEventArgs args)
    {
        if (CanMaximizeWindow(args))
        {
            GetWindow(args).WindowState = WindowState.Maximized;
        }
    }

    private bool CanRestoreWindow(ExecutedRoutedEventArgs args)
    {
        Window window = GetWindow(args);
        return window != null && window.WindowState != WindowState.Normal;
    }

    private void OnRestoreWindow(object sender, ExecutedRoutedEventArgs args)
    {
        if (CanRestoreWindow(args))
        {
            GetWindow(args).WindowState = WindowState.Normal;
        }
    }

    private bool CanMinimizeWindow(ExecutedRoutedEventArgs args)
    {
        Window window = GetWindow(args);
        return window != null && window.WindowState != WindowState.Minimized;
    }

    private void OnMinimizeWindow(object sender, ExecutedRoutedEventArgs args)
    {
        if (CanMinimizeWindow(args))
        {
            GetWindow(args).WindowState = WindowState.Minimized;
        }
    }

    private bool CanCloseWindow(ExecutedRoutedEventArgs args)
    {
        return GetWindow(args) != null;
    }

    private void OnCloseWindow(object sender, ExecutedRoutedEventArgs args)
    {
        if (CanCloseWindow(args))
        {
            GetWindow(args).Close();
        }
    }

    private Window GetWindow(ExecutedRoutedEventArgs args)
    {
        Window window = args.Parameter as Window;
        if (window != null)
        {
            return window;
        }

        // Window.GetWindow walks up from the element to the window hosting it; Source is tried
        // before OriginalSource.
        return (InnerGetWindow(args.Source) ?? InnerGetWindow(args.OriginalSource));

        Window InnerGetWindow(object source)
        {
            DependencyObject dependencyObject = source as DependencyObject;
            if (dependencyObject != null)
            {
                return Window.GetWindow(dependencyObject);
            }

            return null;
        }
    }
}
