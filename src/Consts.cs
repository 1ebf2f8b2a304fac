/*
 * Holds the compile-time settings that the plugin reads at startup for licensing, logging setup,
 * Sentry tags and the release details.
 */
namespace Plugin
{
    public static class Consts
    {
        /// <summary>
        /// The same number is written literally in the license attribute on EntryPoint, so a change
        /// here must be repeated there.
        /// </summary>
        public const int PluginLicenseModuleId = 21016318;

        public const string SentryDsn = "https://00000000000000000000000000000000@sentry.example/15";

        public const string ElkUrl = "https://elk.example";

        public const string ReleaseVersion = "10.12.12";

        public const string ReleaseType = "dev";

        public const string ProjectName = "iiko-sailplay";

        public const string SourceName = "plugin";

        public const string PluginName = "Plugin.SailPlayPlugin";
    }
}
