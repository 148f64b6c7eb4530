/*
 * Serilog enricher that adds a ThreadId property with the managed id of the thread that creates
 * the event, unless one is already present.
 */
using Serilog.Core;
using Serilog.Events;
using System;

namespace DALMELIO.Serilogger
{
    public class ThreadIdEnricher : ILogEventEnricher
    {
        public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
        {
            logEvent.AddPropertyIfAbsent(propertyFactory.CreateProperty("ThreadId", Environment.CurrentManagedThreadId));
        }
    }
}
