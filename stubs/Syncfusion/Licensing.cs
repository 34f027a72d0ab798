// Stand-in for Syncfusion.Licensing (no licence server here): every key is refused, nothing is registered.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static bool RegisterLicense(string licenseKey)
        {
            return false;
        }
    }
}
