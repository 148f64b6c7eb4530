/*
 * Unwraps core interface objects to the WPF objects they hold, and decides whether stylus input
 * came from touch.
 */
using DALMELIO.Core.Interfaces;
using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Utilities;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Models.Base;
using DALMELIO.Windows.Infrastructure.Utilities;
using JetBrains.Annotations;

namespace DALMELIO.Windows.Infrastructure.WPFContainers
{
	public static class UIContainerExtension
	{
		private static readonly bool _isDebugTabletDevice = true;

		[DllImport("user32.dll")]
		private static extern uint GetMessageExtraInfo();

		/// <summary>
		/// A null argument returns null. An object that does not implement the matching IContainer
		/// throws on the cast.
		/// </summary>
		public static FrameworkElement ToFrameworkElement(this IFrameworkElement frameworkElement)
		{
			return ((IContainer<FrameworkElement>)frameworkElement)?.Control;
		}

		public static Window ToWindow(this IRootWindow rootWindow)
		{
			return ((IContainer<Window>)rootWindow)?.Control;
		}

		public static Brush ToBrush(this IBrush bitmap)
		{
			return ((IContainer<Brush>)bitmap)?.Control;
		}
		/// <summary>
		/// Touch is reported when the tablet device type says so. Otherwise it is reported when a
		/// bit in the current message's extra info, read from user32, is set, and that case is
		/// logged. A NullReferenceException during the check is logged and treated as touch.
		/// </summary>
		public static bool TabletDeviceTypeIsTouch([CanBeNull] this StylusDevice device)
		{
			try
			{
				var result = (device?.TabletDevice?.Type == TabletDeviceType.Touch) ;
				if (result == false)
				{
					var extraInfo = GetMessageExtraInfo();
					result = ((extraInfo & 0x80) == 0x80);
					if (result)
					{
						Logger.ForceWriteLineIf(_isDebugTabletDevice, "TabletDeviceTypeIsTouch: Type is {0}, ExtraInfo is {1:x}", device?.TabletDevice?.Type, extraInfo);
					}
				}
				return result;
			}
			catch (NullReferenceException ex)
			{
				Logger.WriteLineError($"TabletDeviceTypeIsTouch exception: {ex}");
				return true;
			}

		}
	}
}
