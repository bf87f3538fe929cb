/*
 * Plain data holder with six integer properties, one of them named cmd.
 */
namespace SelmeDor.Data
{
    public class Ant
    {
        public int cmd { get; set; }
        public int antId { get; set; }
        public int power { get; set; }
        public int dwelltime { get; set; }
        public int cycle { get; set; }
        public int status { get; set; }
    }
}
