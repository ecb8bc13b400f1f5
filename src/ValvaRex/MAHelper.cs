/*
 * Holds process-wide settings in mutable static fields. The strings start empty and
 * ServiceOnAppServer starts true, and each keeps whatever value was assigned last.
 */
namespace ValvaRex
{
 
    public static class MAHelper
    {
        public static string ServiceSOAPBaseAddress = string.Empty;
        public static string CurrentMachineName = string.Empty;
        public static string ServiceMachineName = string.Empty;

        public static bool ServiceOnAppServer = true;

    }

}
