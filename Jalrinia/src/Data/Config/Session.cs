/*
 * Four sessions numbered 0 to 3 in declaration order.
 */
namespace Jalrinia.Data.Config
{
    public enum Session
    {
        S0,
        S1,
        S2,
        S3
    }
}
