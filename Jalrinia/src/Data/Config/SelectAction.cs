/*
 * Eight actions valued 0 to 7, each name spelling its value's binary digits.
 */
namespace Jalrinia.Data.Config
{
    public enum SelectAction
    {
        Action000,
        Action001,
        Action010,
        Action011,
        Action100,
        Action101,
        Action110,
        Action111,
    }
}
