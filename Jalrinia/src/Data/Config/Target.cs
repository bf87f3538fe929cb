/*
 * Targets A, B and both, valued 0, 1 and 2 in order.
 */
namespace Jalrinia.Data.Config
{
    public enum Target
    {
        A,
        B,
        AB,
    }
}
