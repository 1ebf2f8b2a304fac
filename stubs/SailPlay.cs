// Plain stand-in for the SailPlay integration library, which can't be had here: it logs what the
// plug-in asks of it and pushes one subscription for the plug-in to release.
using System;
using System.Collections.Generic;
using Serilog;

namespace SailPlay
{
    public static class PluginContext
    {
        public static void Initialize()
        {
            Log.Information("Integration context initialized.");
        }
    }

    public static class Main
    {
        public static void Run(
            Stack<IDisposable> subscriptions,
            string projectName,
            string releaseType,
            string releaseVersion)
        {
            Log.Information(
                "Integration runs: {ProjectName}, {ReleaseType}, {ReleaseVersion}",
                projectName,
                releaseType,
                releaseVersion);
            subscriptions.Push(new Subscription());
        }

        public static void Stop()
        {
            Log.Information("Integration stopped.");
        }

        private sealed class Subscription : IDisposable
        {
            public void Dispose()
            {
                Log.Information("Integration subscription released.");
            }
        }
    }
}
