/*
 * Plain data holder pairing an integer cmd with a region string.
 */
namespace SelmeDor.Data
{
    public class RegionInfo
    {
        public int cmd { get; set; }
        public string region { get; set; }
    }
}
