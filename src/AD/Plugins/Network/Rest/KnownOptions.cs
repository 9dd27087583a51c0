/*
 * Option key names, each constant equal to its own name.
 */
namespace AD.Plugins.Network.Rest
{
    public static class KnownOptions
    {
        public const string ForceWindowsPhoneToUseCompression = "ForceWindowsPhoneToUseCompression";
    }
}
