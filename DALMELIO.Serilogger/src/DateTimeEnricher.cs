/*
 * Serilog enricher that adds a LogTime property holding the local time of enrichment, with
 * milliseconds, unless the event already has one.
 */
using System;
using Serilog.Core;
using Serilog.Events;

namespace DALMELIO.Serilogger
{
	public class DateTimeEnricher : ILogEventEnricher
	{
		public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
		{
			logEvent.AddPropertyIfAbsent(
				propertyFactory.CreateProperty("LogTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")));
		}
	}
}
