// Does the POS host program's part: hands the plug-in a console log and a terminal and restaurant
// named by the arguments (terminal, restaurant, department code), loads it, unloads it on Enter.
using System;
using Resto.Front.Api;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            PluginContext.Log = new ConsoleLog();
            PluginContext.Operations = new Operations(args);

            var plugin = new Plugin.EntryPoint();
            Console.ReadLine();
            plugin.Dispose();
            return 0;
        }

        private sealed class ConsoleLog : ILog
        {
            public void Info(string message) => Console.WriteLine("Info " + message);

            public void Warn(string message) => Console.WriteLine("Warn " + message);

            public void Error(string message) => Console.WriteLine("Error " + message);

            public void Error(string message, Exception exception) =>
                Console.WriteLine("Error " + message + Environment.NewLine + exception);
        }

        private sealed class Operations : IOperationService
        {
            private readonly string[] args;

            public Operations(string[] args)
            {
                this.args = args;
            }

            public Terminal GetHostTerminal() => new Terminal { Id = Guid.NewGuid(), Name = args[0] };

            public Restaurant GetHostRestaurant() => new Restaurant { Name = args[1], DepartmentCode = args[2] };
        }
    }
}
