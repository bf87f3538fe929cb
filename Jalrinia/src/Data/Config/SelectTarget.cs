/*
 * Five targets: S0 to S3 take values 0 to 3, SL takes 4.
 */
namespace Jalrinia.Data.Config
{
    public enum SelectTarget
    {
        S0,
        S1,
        S2,
        S3,
        SL,
    }
}
