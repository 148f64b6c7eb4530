/*
 * Keeps a process-wide registry of ILocalization objects so that one RefreshAll call can make
 * every subscribed object refresh its localized text. Objects join with Subscribe and leave with
 * UnSubscribe. The CleanItems helpers unsubscribe each localizable element of a sequence. All
 * access to the registry goes through one lock.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DALMELIO.Infrastructure.ViewModels
{
    public static class LocalizationExtensions
    {
        private static readonly object _locker = new object();
        /// <summary>
        /// The initial capacity of 1024 only presizes the list; it does not limit how many objects
        /// can subscribe.
        /// </summary>
        private static List<ILocalization> _localizations = new List<ILocalization>(1024);

        public static void Subscribe(this ILocalization localization)
        {
            if (localization == null)
            {
                return;
            }
            lock (_locker)
            {
                // Subscribing the same object twice leaves a single entry, so one UnSubscribe call
                // removes it.
                if (!_localizations.Contains(localization))
                {
                    _localizations.Add(localization);                    
                }
            }
        }

        public static void UnSubscribe(this ILocalization localization)
        {
            if (localization == null)
            {
                return;
            }
            lock (_locker)
            {
                if (_localizations.Contains(localization))
                {
                    _localizations.Remove(localization);
                }
            }
        }

        /// <summary>
        /// Untyped version for sequences such as IList. Elements that are not ILocalization,
        /// including nulls, are skipped.
        /// </summary>
        public static void CleanItemsSubscribeLocalization(IEnumerable source)
        {
            if (source == null)
            {
                return;
            }
            foreach (var item in source)
            {
                var localization = item as ILocalization;
                if (localization != null)
                {
                    localization.UnSubscribe();
                }
            }
        }

        public static void CleanItemsSubscribeLocalization<T>(this IEnumerable<T> source)
        {
            if (source == null)
            {
                return;
            }
            foreach (var item in source)
            {
                var localization = item as ILocalization;
                if (localization != null)
                {
                    localization.UnSubscribe();
                }
            }
        }

        public static void RefreshAll()
        {
            lock (_locker)
            {
                // Runs every refresh while holding the lock, so Subscribe or UnSubscribe calls
                // from other threads wait until all refreshes finish.
                _localizations.ForEach(x=>x.RefreshLocalization());
            }
        }
    }
}
