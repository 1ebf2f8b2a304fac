/*
 * Tests the plug-in's entry point and log sink by acting as the host: the test class is both the
 * terminal log and the operation service that PluginContext hands out. Every ILog call is appended
 * to lines in call order, and each fact asserts on that record. Setting terminalFailure makes the
 * terminal lookup throw, which drives the failure path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin;
using Plugin.Extensions;
using Resto.Front.Api;
using Serilog;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Plays the host's part. PluginContext, Serilog's Log and the Sentry SDK are static, so these
    /// tests stay in one class, which xunit never runs in parallel with itself.
    /// </summary>
    public sealed class EntryPointTests : ILog, IOperationService
    {
        /// <summary>
        /// Method name, message and exception of each terminal log call; facts compare whole
        /// tuples, so changed message text fails them.
        /// </summary>
        private readonly List<(string Method, string Message, Exception Exception)> lines =
            new List<(string Method, string Message, Exception Exception)>();

        private Exception terminalFailure;

        /// <summary>
        /// xunit builds a new instance per fact, so this points the static PluginContext at the
        /// current fact's recorder before any EntryPoint reads it.
        /// </summary>
        public EntryPointTests()
        {
            PluginContext.Log = this;
            PluginContext.Operations = this;
        }

        [Fact]
        public void StartLogsProjectVersionAndEnvironment()
        {
            using (new EntryPoint())
            {
                // The (Exception)null cast types the tuple's third element so it compares with the
                // list's tuples.
                Assert.Contains(
                    ("Warn", $"Start project:\"{Consts.ProjectName}\", version:\"{Consts.ReleaseVersion}\", env:\"{Consts.ReleaseType}\"", (Exception)null),
                    lines);
                Assert.DoesNotContain(lines, line => line.Method == "Error");
            }
        }

        [Fact]
        public void StartFailureIsLoggedNotThrown()
        {
            terminalFailure = new InvalidOperationException("no terminal");

            using (new EntryPoint())
            {
                // Single requires the failure to be the only line logged, so nothing else may log
                // once the terminal lookup fails.
                Assert.Equal(("Error", "no terminal", terminalFailure), lines.Single());
            }
        }

        [Fact]
        public void StopReleasesSubscriptionsAndEndsWithStopped()
        {
            new EntryPoint().Dispose();

            Assert.DoesNotContain(lines, line => line.Method == "Error");
            Assert.Contains(("Info", "Integration subscription released.", (Exception)null), lines);
            // Last requires "Plugin stopped." after every other line, the released subscription
            // included.
            Assert.Equal(("Info", "Plugin stopped.", (Exception)null), lines.Last());
        }

        [Fact]
        public void IikoSinkMapsLevelsToTerminalLog()
        {
            var failure = new InvalidOperationException("failure");

            using (var logger = new LoggerConfiguration().MinimumLevel.Debug().WriteTo.IikoSink().CreateLogger())
            {
                logger.Error(failure, "error with exception");
                logger.Error("error");
                logger.Information("information");
                logger.Warning("warning");
                logger.Fatal(failure, "fatal with exception");
                logger.Fatal("fatal");
                logger.Debug("debug");
            }

            // Expected mapping: Error and Fatal go to Error, carrying the exception only when one
            // was given; Information goes to Info; Warning and Debug go to Warn. The check runs
            // after the using block has disposed the logger.
            Assert.Equal(
                new[]
                {
                    ("Error", "error with exception", failure),
                    ("Error", "error", null),
                    ("Info", "information", null),
                    ("Warn", "warning", null),
                    ("Error", "fatal with exception", failure),
                    ("Error", "fatal", null),
                    ("Warn", "debug", (Exception)null),
                },
                lines);
        }

        void ILog.Info(string message) => lines.Add(("Info", message, null));

        void ILog.Warn(string message) => lines.Add(("Warn", message, null));

        void ILog.Error(string message) => lines.Add(("Error", message, null));

        void ILog.Error(string message, Exception exception) => lines.Add(("Error", message, exception));

        /// <summary>
        /// Null gives a terminal named "Till 1" with a fresh id; otherwise the stored exception is
        /// thrown.
        /// </summary>
        Terminal IOperationService.GetHostTerminal() =>
            terminalFailure == null ? new Terminal { Id = Guid.NewGuid(), Name = "Till 1" } : throw terminalFailure;

        Restaurant IOperationService.GetHostRestaurant() => new Restaurant { Name = "Cafe", DepartmentCode = "D-01" };
    }
}
