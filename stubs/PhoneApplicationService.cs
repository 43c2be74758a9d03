// Stand-in for the phone's shell service: a desktop has no idle lock to turn off, so the mode
// is only kept.
namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }

    public class PhoneApplicationService
    {
        public static PhoneApplicationService Current { get; } = new PhoneApplicationService();
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
    }
}
