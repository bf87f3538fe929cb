/*
 * Edge and timeout events coded 1 to 3; zero names no member.
 */
namespace Jalrinia.Data.Config
{
    public enum TriggerEvent
    {
        UP = 0x01,
        DOWN = 0x02,
        TIMEOUT = 0x03,
    }
}
