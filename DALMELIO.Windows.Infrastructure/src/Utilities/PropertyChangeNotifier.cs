/*
 * Watches value changes of dependency properties on one element. AddHandler resolves a property
 * descriptor for the element's runtime type and wraps the registration in a PropertyChangeHandler,
 * stored per property. RemoveHandlers or Dispose unregisters every handler and empties the table,
 * after which properties can be added again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace DALMELIO.Windows.Infrastructure.Utilities
{
    public class PropertyChangeNotifier : IDisposable
    {
        //used to store DependencyProperty + handler pairs
        private readonly Dictionary<DependencyProperty, PropertyChangeHandler> _eventHandlers =
            new Dictionary<DependencyProperty, PropertyChangeHandler>();

        //the element whose property to watch for
        private readonly FrameworkElement _element;

        //element type
        private readonly Type _type;

        public PropertyChangeNotifier(FrameworkElement element)
        {
            _element = element;
            _type = _element.GetType();
        }

        /// <summary>
        /// Null arguments, a property already being watched, and a property with no descriptor for
        /// the element's type are all ignored silently. A second handler for the same property is
        /// never attached.
        /// </summary>
        public void AddHandler(DependencyProperty property, EventHandler valueChangeHandler)
        {
            if (property != null && valueChangeHandler != null && !_eventHandlers.ContainsKey(property))
            {
                var descriptor = DependencyPropertyDescriptor.FromProperty(property, _type);

                if (descriptor != null)
                {
                    _eventHandlers.Add(property,
                        new PropertyChangeHandler(_element, descriptor, valueChangeHandler));
                }
            }
        }

        /// <summary>
        /// Handlers stay attached to the element until this runs.
        /// </summary>
        public void RemoveHandlers()
        {
            foreach (var handler in _eventHandlers.Values)
            {
                handler.Dispose();
            }

            _eventHandlers.Clear();
        }

        public void Dispose()
        {
            if (_eventHandlers != null)
            {
                RemoveHandlers();
            }
        }

        /// <summary>
        /// Subscribes when constructed and unsubscribes on Dispose, so one registration lasts
        /// exactly as long as this object.
        /// </summary>
        private class PropertyChangeHandler : IDisposable
        {
            //property descriptor
            private DependencyPropertyDescriptor _descriptor;

            //element to listen for
            private FrameworkElement _element;

            //handler assigned to the element
            private EventHandler _handler;

            public PropertyChangeHandler(FrameworkElement element, DependencyPropertyDescriptor descriptor,
                EventHandler handler)
            {
                _element = element;
                _descriptor = descriptor;
                _handler = handler;

                if (_element != null && _descriptor != null && _handler != null)
                {
                    // Serializes add and remove calls that share the same descriptor instance.
                    lock (_descriptor)
                    {
                        _descriptor.AddValueChanged(_element, _handler);
                    }
                }
            }

            public void Dispose()
            {
                if (_element != null && _descriptor != null && _handler != null)
                {
                    lock (_descriptor)
                    {
                        _descriptor.RemoveValueChanged(_element, _handler);
                    }
                }

                // Clearing the fields makes a repeated Dispose do nothing.
                _element = null;
                _descriptor = null;
                _handler = null;
            }
        }
    }
}
