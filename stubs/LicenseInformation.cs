// Stand-in for the phone's licence information: there is no store on this machine, so the game
// always runs as an unpaid trial. Nothing in the program sets Trial; only a test's own call may.
namespace Microsoft.Phone.Marketplace
{
    public class LicenseInformation
    {
        internal static bool Trial = true;

        public bool IsTrial() {
            return Trial;
        }
    }
}
