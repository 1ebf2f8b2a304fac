using System;
using Resto.Front.Api;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.LogEventSinks
{
    /// <summary>
    /// Лог класс для отправки в ендпоинт айко
    /// </summary>
    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="formatProvider"></param>
        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        /// <inheritdoc />
        public void Emit(LogEvent logEvent)
        {
            var logEventMessage = logEvent.RenderMessage(_formatProvider);

            // The exception is forwarded for Error and Fatal; at other levels it is dropped and only
            // the rendered message remains.
            if (logEvent.Level >= LogEventLevel.Error && logEvent.Exception != null)
            {
                PluginContext.Log.Error(logEventMessage, logEvent.Exception);
                return;
            }

            if (logEvent.Level >= LogEventLevel.Error)
            {
                PluginContext.Log.Error(logEventMessage);
                return;
            }

            if (logEvent.Level == LogEventLevel.Information)
            {
                PluginContext.Log.Info(logEventMessage);
                return;
            }

            PluginContext.Log.Warn(logEventMessage);
        }
    }
}
