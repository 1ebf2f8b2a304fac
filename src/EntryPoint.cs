/*
 * Starts and stops the plugin inside the host. The constructor configures the Serilog logger,
 * starts the view session, then runs the main module with a stack of subscriptions that this class
 * owns. Dispose undoes this in reverse: it stops the main module, pops and disposes each
 * subscription, shuts the view session down, and finally flushes the logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Plugin.LogEventSinks;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry.Serilog;
using Serilog;
using Serilog.Events;

namespace Plugin
{
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();

            // Any startup failure is logged and swallowed, so the plugin object is still created,
            // but every step after the failing one is skipped.
            try
            {
                InitializeComponents();

                ViewSession.Initialize();

                SailPlay.Main.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);

                // Logged at Warning so the start record passes Sentry's event threshold set below,
                // and it also reaches the host log through the sink.
                Log.Warning(
                    "Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName,
                    Consts.ReleaseVersion,
                    Consts.ReleaseType);
            }
            catch (Exception e)
            {
                // Reports through the host log rather than Serilog, because the Serilog logger may
                // not be set up if InitializeLogger itself threw.
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            // The logger comes first so that the steps after it can already log through Serilog.
            InitializeLogger();

            SailPlay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            // No minimum level is set, so Serilog's default of Information applies and Debug or
            // Verbose events reach neither sink.
            Log.Logger = new LoggerConfiguration()
                         .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                         .Enrich.WithProperty("SourceName", Consts.SourceName)
                         .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                         .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                         .WriteTo.Sentry(
                             item =>
                             {
                                 item.Dsn = Consts.SentryDsn;
                                 item.SendDefaultPii = true;
                                 item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                                 item.MaxBreadcrumbs = 100;
                                 item.Environment = Consts.ReleaseType;
                                 item.Release = Consts.ReleaseVersion;
                                 // Information events only become breadcrumbs, and at most 100 are
                                 // kept; a Warning or higher is sent as an event carrying those
                                 // breadcrumbs.
                                 item.MinimumBreadcrumbLevel = LogEventLevel.Information;
                                 item.MinimumEventLevel = LogEventLevel.Warning;
                                 item.DefaultTags.Add("ProjectName", Consts.ProjectName);
                                 item.DefaultTags.Add("SourceName", Consts.SourceName);
                                 item.DefaultTags.Add("ReleaseVersion", Consts.ReleaseVersion);
                                 item.DefaultTags.Add("ReleaseType", Consts.ReleaseType);

                                 // Adds the host's terminal and restaurant values next to the
                                 // constant tags, so each Sentry event shows where it came from.
                                 AddIikoTags(item);
                             })
                         .WriteTo.IikoSink()
                         .CreateLogger();
        }

        /// <summary>
        /// DefaultTags.Add throws if a key is already present, so these keys must stay different
        /// from the ones added in the options callback.
        /// </summary>
        private static void AddIikoTags(SentrySerilogOptions item)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();

            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant.DepartmentCode);
        }

        /// <summary>
        /// Each step has its own try block, so a failure in one step does not stop the later ones.
        /// </summary>
        public void Dispose()
        {
            try
            {
                SailPlay.Main.Stop();
            }
            catch (InvalidComObjectException)
            {
                // COM объект удалён
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Произойдёт отписка от всех событий
            while (subscriptions.Any())
            {
                try
                {
                    // Pop happens before Dispose, so an item that throws is still removed and the
                    // loop ends. The stack releases subscriptions in reverse order of their push.
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                    // COM объект удалён
                }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // This flushes pending Sentry events. Serilog output stops after this point, so the
            // last message goes straight to the host log.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
