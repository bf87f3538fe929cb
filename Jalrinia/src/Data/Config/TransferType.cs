/*
 * Link types coded from one, so a default zero matches no member.
 */
namespace Jalrinia.Data.Config
{
    public enum TransferType : int
    {
        Ethernet = 0x01,
        RS485 = 0x02,
        RS232 = 0x03
    }
}
