/*
 * Holds two public integer fields, cmd and code, with no logic.
 */
namespace SelmeDor.Data
{
    public class Result
    {
        public int cmd;
        public int code;
    }
}
