// Plain stand-in for the Awesome.Iiko.ViewSession library, which can't be had here: it only logs
// that the view session starts and shuts down.
using Serilog;

namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
            Log.Information("View session initialized.");
        }

        public static void Shutdown()
        {
            Log.Information("View session shut down.");
        }
    }
}
