/*
 * Pairs a command name string with a parameter value of any type.
 */
namespace SelmeDor.Data
{
    public class MessageTran
    {
        public string cmd { get; set; }  //命令名称
        public object @params { get; set; }      //参数对象
    }
}
