// Plain stand-in for Resto.Front.Api, the API of the POS host program, which can't be had here:
// only the members that the plug-in calls. Whoever hosts the plug-in sets PluginContext. The
// licence module check is the host's: nothing here reads PluginLicenseModuleIdAttribute.
using System;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    /// <summary>
    /// What the host hands the plug-in: its log and its operations.
    /// </summary>
    public static class PluginContext
    {
        public static ILog Log { get; set; }

        public static IOperationService Operations { get; set; }
    }

    /// <summary>
    /// The terminal's own log.
    /// </summary>
    public interface ILog
    {
        void Info(string message);

        void Warn(string message);

        void Error(string message);

        void Error(string message, Exception exception);
    }

    public interface IOperationService
    {
        Terminal GetHostTerminal();

        Restaurant GetHostRestaurant();
    }

    public sealed class Terminal
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    public sealed class Restaurant
    {
        public string Name { get; set; }

        public string DepartmentCode { get; set; }
    }
}

namespace Resto.Front.Api.Attributes
{
    /// <summary>
    /// Names the licence module that the host checks before it loads the plug-in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}
