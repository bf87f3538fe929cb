/*
 * Plain holder for the username and password that the input view collects.
 */
namespace QualeTo.Model
{
    public class UserInfo
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }
}
