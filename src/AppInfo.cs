/*
 * Holds the program's version text, which the settings About card shows.
 */
namespace DorlaNor
{
    public static class AppInfo
    {
        public const string Version = "1.0.0";
    }
}
