/*
 * Turns the reader's numeric status codes into short readable messages and names the host-side
 * codes as static fields. A caller takes a code from a reply or from its own checks and passes it
 * to GetErrorMsg to get text for display or logging. The codes fall in four bands: 1008–1026,
 * 1101–1105, 1211–1225 and 1301–1310.
 */
using System;

namespace Jalrinia.Data.Config
{
    /// <summary>
    /// Has no instance state; both the lookup and the code fields are static.
    /// </summary>
    public class ErrorCode
    {
        /// <summary>
        /// Any int is accepted, and each code maps to exactly one string. For example,
        /// GetErrorMsg(1309) returns "命令超时", and GetErrorMsg(ErrorCode.TIMEOUT) returns the same
        /// string because that field holds 1309.
        /// </summary>
        public static string GetErrorMsg(int code)
        {
            // The cases use literal numbers because the named codes below are static fields, not
            // constants, and C# does not allow them as case labels.
            switch(code) {
                // Code 0 is the only success value; every other known code is a failure reason.
                case 0:
                    return "SUCCESS";
                // The 1008–1026 band covers device-side conditions: RF ramp timeouts, region and
                // RF mode setting, checksum errors, inventory state and restarts.
                case 1008:
                    return "Tag halt 失败";
                case 1009:
                    return "命令执行超时";
                case 1010:
                    return "固件升级失败";
                case 1011:
                    return "Region设置失败";
                case 1012:
                    return "RFmode设置失败";
                case 1013:
                    return "CW on/off 失败";
                case 1014:
                    return "命令校验错误";
                case 1015:
                    return "正在盘点中";
                case 1016:
                    return "设备重启";
                case 1017:
                    return "包解析超时";
                case 1018:
                    return "Ramp up超时";
                case 1019:
                    return "Ramp down超时";
                case 1020:
                    return "Ramp down2up超时";
                case 1021:
                    return "启动盘点超时";
                case 1022:
                    return "未知数据包";
                case 1023:
                    return "未检索到标签";
                case 1024:
                    return "检索标签错误";
                case 1025:
                    return "触发盘点超时";
                case 1026:
                    return "盘点停止失败";

                // The 1101–1105 band covers start-up steps: pre-inventory, version query, select,
                // app check and initialisation.
                case 1101:
                    return "预盘点失败";
                case 1102:
                    return "获取版本失败";
                case 1103:
                    return "Select操作失败";
                case 1104:
                    return "校验APP失败";
                case 1105:
                    return "初始化失败";

                // The 1211–1225 band covers tag access. It separates password failures from
                // per-bank read and write failures, lock and kill failures, and locked memory.
                case 1211:
                    return "密码错误";
                case 1212:
                    return "无效密码";
                case 1213:
                    return "读失败";
                case 1214:
                    return "读密码区失败";
                case 1215:
                    return "读EPC失败";
                case 1216:
                    return "读TID失败";
                case 1217:
                    return "读USER区失败";
                case 1218:
                    return "写失败";
                case 1219:
                    return "写Kill密码失败";
                case 1220:
                    return "写Access密码失败";
                case 1221:
                    return "写EPC失败";
                case 1222:
                    return "写USER区失败";
                case 1223:
                    return "锁失败";
                case 1224:
                    return "销毁失败";
                case 1225:
                    return "Memory locked";

                // The 1301–1310 band is the same set held by the static fields CONNECT_ERROR
                // through PARAM_ERROR. Text for any of those fields can be looked up here.
                case 1301:
                    return "连接失败";
                case 1302:
                    return "未连接";
                case 1303:
                    return "命令无回复";
                case 1304:
                    return "操作不支持";
                case 1305:
                    return "结果丢失";
                case 1306:
                    return "获取准备参数失败";
                case 1307:
                    return "天线未开启";
                case 1308:
                    return "指令冲突";
                case 1309:
                    return "命令超时";
                case 1310:
                    return "参数错误";

                // This covers every code not listed, including negative values and gaps inside a
                // band such as 1027–1100, so the method never returns null.
                default:
                    return "未知错误";
            }
        }

        /// <summary>
        /// 连接成功
        /// </summary>
        public static int SUCCESS = 0;
        /// <summary>
        /// 连接失败
        /// </summary>
        public static int CONNECT_ERROR = 1301;
        /// <summary>
        /// 未连接
        /// </summary>
        public static int DISCONNECTED = 1302;
        /// <summary>
        /// 命令无回复
        /// </summary>
        public static int CMD_ERROR = 1303;
        /// <summary>
        /// 操作不支持
        /// </summary>
        public static int NOT_SUPPORT = 1304;
        /// <summary>
        /// 结果为空
        /// </summary>
        public static int RESULT_EMPTY = 1305;
        /// <summary>
        /// 获取准备参数失败
        /// </summary>
        public static int GET_PARAM_ERROR = 1306;
        /// <summary>
        /// 天线未开启
        /// </summary>
        public static int ANT_EMPTY = 1307;
        /// <summary>
        /// 指令冲突
        /// </summary>
        public static int CONFLICT = 1308;
        /// <summary>
        /// 命令超时
        /// </summary>
        public static int TIMEOUT = 1309;
        /// <summary>
        /// 参数错误
        /// </summary>
        public static int PARAM_ERROR = 1310;
    }
}
