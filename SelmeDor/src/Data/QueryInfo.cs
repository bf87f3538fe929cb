/*
 * Plain data holder for three integers: cmd, target and session.
 */
namespace SelmeDor.Data
{
    public class QueryInfo
    {
        public int cmd { get; set; }
        public int target { get; set; }
        public int session { get; set; }
    }
}
