/*
 * Wraps a WPF Window behind the IRootWindow interface, forwarding its properties and re-raising
 * its Loaded, Closing and Closed events. Instances come only from Create, which keeps one
 * container per window in a static cache guarded by a lock, so repeated calls for the same window
 * share one container. The window's Closed event removes its cache entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Windows.Infrastructure.Dispatcher;

namespace DALMELIO.Windows.Infrastructure.WPFContainers
{
	public class WindowContainer : IRootWindow, IContainer<Window>
	{
		/// <summary>
		/// Holds a strong reference to each window until that window's Closed event fires.
		/// </summary>
		private static Dictionary<Window, WindowContainer> _cache = new Dictionary<Window, WindowContainer>();
		public event EventHandler Closed;
		public event EventHandler WindowLoaded;
		public event CancelEventHandler Closing;

		public string Title => Control.Title;
		public double ActualWidth => Control.ActualWidth;
		public double ActualHeight => Control.ActualHeight;
		public bool IsMouseOver => Control.IsMouseOver;
		public bool IsVisible => Control.IsVisible;
        object IRootWindow.DataContext => Control.DataContext;
		/// <summary>
		/// A new wrapper is created on every access.
		/// </summary>
		IDispatcher IRootWindow.Dispatcher => new DispatcherWrapper(Control.Dispatcher);
		IRootWindow IRootWindow.Owner
		{
			get
			{
				return Control.Owner as IRootWindow;
			}

			set
			{
				if (value is Window window)
				{
					Control.Owner = window;
				}
			}
		}
		public bool IsActive => Control.IsActive;
		public string UniqueName { get; set; }

		public Window Control { get; private set; }

		private WindowContainer(Window control)
		{
			Control = control;
			Control.Loaded += OnWindowLoaded;
			Control.Closed += OnWindowClosed;
			Control.Closing += Control_Closing;
		}

		public static WindowContainer Create(Window control, string name)
		{
			WindowContainer result = null;
			lock (((ICollection)_cache).SyncRoot)
			{
				if (!_cache.TryGetValue(control, out result))
				{
					result = new WindowContainer(control);
					// The name is applied only when the container is first created; later calls
					// keep the existing name.
					result.UniqueName = name;
					control.Closed += OnClearCache;
					_cache.Add(control, result);
				}
			}
			return result;
		}

		private static void OnClearCache(object sender, EventArgs e)
		{
			lock (((ICollection)_cache).SyncRoot)
			{
				if (sender is Window window)
				{
					window.Closed -= OnClearCache;
					_cache.Remove(window);
				}
			}
		}

		void IRootWindow.Close()
		{ 
			Control.Close();
		}

		/// <summary>
		/// Two containers match when they wrap the same window; otherwise this falls back to object
		/// equality.
		/// </summary>
		public bool HaveSameWindow(IRootWindow other)
		{
			if (other != null && other is WindowContainer containter)
			{
				return Equals(Control, containter.Control);
			}
			return Equals(this, other);
		}

		public void Active()
		{
			Control.Activate();
		}

		private void Control_Closing(object sender, CancelEventArgs e)
		{
			// The event is re-raised with the window as sender, not this container. A Cancel set
			// by a subscriber reaches the window through the same args.
			Closing?.Invoke(sender, e);
		}

		private void OnWindowClosed(object sender, EventArgs e)
		{
			Closed?.Invoke(sender, EventArgs.Empty);
		}

		private void OnWindowLoaded(object sender, RoutedEventArgs e)
		{
			WindowLoaded?.Invoke(sender, EventArgs.Empty);
		}
	}
}
