/*
 * Selection codes; SELECT_ALL is implicitly zero, and code one is unused.
 */
namespace Jalrinia.Data.Config
{
    public enum Select
    {
        SELECT_ALL,
        SELECT_NOT_ASSERTED = 0x02,
        SELECT_ASSERTED = 0x03,
    }
}
