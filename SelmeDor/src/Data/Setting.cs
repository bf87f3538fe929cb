/*
 * Persisted application settings; ConnectType defaults to 1, which the settings screen shows as
 * HID.
 */
namespace SelmeDor.Data
{
    public class Setting
    {
        public string Com { get; set; }

        public string IP { get; set; }

        public int ConnectType { get; set; } = 1;

        public bool AutoScan { get; set; }

        public bool BootRun { get; set; }

        public int Language { get; set; }
    }
}
