/*
 * Sends status text to the IStatusInfoDisplay service found through ServiceManager, translating it
 * first unless asked not to. The overload with parameters translates, fills in the format items,
 * then calls the plain overload with translation off, so the text is never translated twice.
 */
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Infrastructure
{
	public static class StatusInfoDisplayHelper
	{
		public static void ShowStatusText(string text, bool localization=true)
		{
			var statusInfoDisplay = ServiceManager.Instance.GetService<IStatusInfoDisplay>();
			// If no display service is registered, the text is dropped without error.
			if (statusInfoDisplay != null)
			{
                if (localization)
                {
                    text = TranslateHelper.Translate(text);
                }
				statusInfoDisplay.StatusText = text;
			}
		}

		public static void ShowStatusText(string text, string[] strParams, bool localization=true)
		{
            if (localization)
            {
                text = TranslateHelper.Translate(text);
            }
			// With null or empty parameters the text is used as it stands, so braces in it are not
			// read as format items.
			if (strParams != null && strParams.Length > 0)
			{
				text = string.Format(text, strParams);
			}

			ShowStatusText(text, false);
		}
	}
}
