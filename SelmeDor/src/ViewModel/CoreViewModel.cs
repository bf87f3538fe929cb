/*
 * Bridges an RFID reader to one local WebSocket client. JSON commands arriving on the socket are
 * dispatched by their cmd string to methods that call the reader, and each method answers with a
 * JSON object carrying the same cmd number. Every tag EPC the reader reports is pushed to the
 * client as plain text. The reader, the current connection and the cached Power, Session and
 * Target values are shared state. The connection is read or replaced only under _lock, because
 * socket callbacks, the reader's inventory callback and delayed work run on different threads.
 * Changes are signalled outward through deviceStatusAction and errorAction, which the UI assigns.
 */
using System;
using System.Diagnostics;
using QualeTo.Util;
using Jalrinia;
using Jalrinia.Data;
using SelmeDor.Data;
using Newtonsoft.Json;
using Serilog;
using MessageTran = SelmeDor.Data.MessageTran;

namespace SelmeDor.ViewModel
{
    public class CoreViewModel
    {
        public Reader mReader { get; set; } = new Reader();

        /// <summary>
        /// Set by the constructor, so Instance returns the most recently constructed object.
        /// </summary>
        private static CoreViewModel viewModel;
        public static CoreViewModel Instance { get => viewModel; set => viewModel = value; }

        /// <summary>
        /// deviceStatusAction is invoked after reader state changes, and errorAction is invoked
        /// with a localized message on failures. Both may be null until a view assigns them, hence
        /// the null-conditional calls, and both run on whichever thread made the change.
        /// </summary>
        public Action deviceStatusAction;
        public Action<string> errorAction;

        private Fleck.WebSocketServer webSocket;
        /// <summary>
        /// The single client that receives responses and tag reads. A newer connection replaces an
        /// older one, and while this is null, responses are dropped rather than queued.
        /// </summary>
        private Fleck.IWebSocketConnection socket;
        private readonly object _lock = new object();

        public CoreViewModel()
        {
            viewModel = this;
        }

        public void Start()
        {
            // Subscribing before connecting means tags from an auto-started scan are forwarded.
            // ConnectDevice runs before the server starts, so its connect response finds no client
            // and is dropped.
            mReader.InventoryCallback += MReader_InventoryCallback;
            ConnectDevice();
            StartServer();
            App.Instance.taskbarIcon.ShowBalloonTip(App.Instance.LangMap["Prompt"].ToString(), App.Instance.LangMap["ServiceRunning"].ToString(), Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Info);
        }

        private void StartServer()
        {
            webSocket = new Fleck.WebSocketServer("ws://127.0.0.1:9090/rfidreader", true);
            // Fleck calls OnStart once for each incoming connection to wire that connection's
            // handlers.
            webSocket.Start(socket => OnStart(socket));
        }

        private void OnStart(Fleck.IWebSocketConnection socket)
        {
            socket.OnOpen = () =>
            {
                lock (_lock)
                {
                    // Each newly opened connection becomes the current one; the previous one stays
                    // open but no longer receives anything.
                    this.socket = socket;
                }
                Log.Debug($"Connected => {socket.ConnectionInfo.ClientIpAddress}:{socket.ConnectionInfo.ClientPort}");
            };
            socket.OnClose = () =>
            {
                lock (_lock)
                {
                    // A reloaded page opens its new connection before the old one closes, so only
                    // the connection that is still the current one is let go.
                    if (this.socket == socket)
                    {
                        this.socket = null;
                    }
                }
                Log.Debug($"Disconnected => {socket.ConnectionInfo.ClientIpAddress}:{socket.ConnectionInfo.ClientPort}");
            };
            socket.OnError = ex =>
            {
                // Socket errors are shown to the UI through errorAction and are not reported to
                // the client.
                errorAction?.Invoke(ex.Message);
            };
            socket.OnMessage = msg => OnRecieveMsg(msg);
        }

        /// <summary>
        /// Runs on the reader's thread. Each tag's EPC is sent as a raw string, not wrapped in JSON
        /// like the command responses.
        /// </summary>
        private void MReader_InventoryCallback(object sender, Jalrinia.Data.InventoryCallbackEventArgs args)
        {
            Log.Debug(args.ToString());
            // The lock keeps OnClose from clearing the connection between the availability check
            // and the send.
            lock (_lock)
            {
                if (socket != null && socket.IsAvailable)
                {
                    socket.Send(args.Epc);
                }
            }
        }

        public void ConnectDevice()
        {
            int cnnRes;
            IConnectHandle handle;
            // ConnectType 2 opens a serial port at 115200 baud, 3 opens a network connection to
            // the configured IP, and any other value opens an HID connection;
            // ConnectAndStartInventory repeats this same choice.
            switch (Data.SettingData.setting.ConnectType)
            {
                case 2:
                    handle = new SerialHandle(Data.SettingData.setting.Com, 115200);
                    break;
                case 3:
                    handle = new NetworkHandle(Data.SettingData.setting.IP);
                    break;
                default:
                    handle = new HidHandle();
                    break;
            }
            // Zero means connected; any other value is passed through unchanged as the response
            // code.
            cnnRes = mReader.Connect(handle);
            if (cnnRes == 0)
            {
                if (Data.SettingData.setting.AutoScan)
                {
                    // With AutoScan, inventory starts later on another thread, after which the
                    // antenna 0 power and the query settings are read again and the UI is
                    // refreshed. The read below runs first, right after connecting.
                    AsyncUtil.DelayRun(() =>
                    {
                        mReader.StartInventory();
                        int result;
                        AntConfig antConfig;
                        result = mReader.GetAntConfig(0, out antConfig);
                        if (result == 0)
                        {
                            // Integer division by 100: a reported power of 2500 caches 25, and
                            // 2550 also caches 25.
                            Power = antConfig.Power / 100;
                        }
                        Query query;
                        result = mReader.GetQuery(out query);
                        if (result == 0)
                        {
                            Session = (int)query.Session;
                            Target = (int)query.Target;
                        }
                        deviceStatusAction?.Invoke();
                    }, 3000);
                }

                int res;
                AntConfig antConfig1;
                res = mReader.GetAntConfig(0, out antConfig1);
                if (res == 0)
                {
                    Power = antConfig1.Power / 100;
                }
                Query query1;
                res = mReader.GetQuery(out query1);
                if (res == 0)
                {
                    Session = (int)query1.Session;
                    Target = (int)query1.Target;
                }
                deviceStatusAction?.Invoke();
            }
            else
            {
                errorAction?.Invoke(App.Instance.LangMap["ConnectFailed"].ToString());
            }
            // Sent whether or not the connect succeeded, under cmd 0 with the reader's own result
            // code.
            Response(0, cnnRes);
        }

        public void DisconnectDevice()
        {
            // Inventory is stopped before disconnecting. The reply is always code 0, even when no
            // reader was connected.
            if (mReader.IsConnected)
            {
                if (mReader.IsReading)
                {
                    mReader.StopInventory();
                }
                mReader.Disconnect();
            }
            Response(1, 0);
            deviceStatusAction?.Invoke();
        }

        public void StartInventory()
        {
            // -1 stays the answer when no reader is connected. Here and in the commands below, the
            // response reuses the request's cmd number.
            int ret = -1;
            if (mReader.IsConnected)
            {
                ret = mReader.StartInventory();
                if (ret == 0)
                {
                    deviceStatusAction?.Invoke();
                }
                else
                {
                    errorAction?.Invoke(App.Instance.LangMap["StartFailed"].ToString());
                }
            }
            Response(32, ret);
        }

        public void ConnectAndStartInventory()
        {
            int ret = -1;
            // An already connected reader is reused. If the connect fails, IsConnected stays false
            // and the connect result code becomes the answer under cmd 34.
            if (!mReader.IsConnected)
            {
                IConnectHandle handle;
                switch (Data.SettingData.setting.ConnectType)
                {
                    case 2:
                        handle = new SerialHandle(Data.SettingData.setting.Com, 115200);
                        break;
                    case 3:
                        handle = new NetworkHandle(Data.SettingData.setting.IP);
                        break;
                    default:
                        handle = new HidHandle();
                        break;
                }
                ret = mReader.Connect(handle);
            }
            if (mReader.IsConnected)
            {
                ret = mReader.StartInventory();
                if (ret == 0)
                {
                    deviceStatusAction?.Invoke();
                }
                else
                {
                    errorAction?.Invoke(App.Instance.LangMap["StartFailed"].ToString());
                }
            }
            Response(34, ret);
        }

        public void StopInventory()
        {
            int ret = -1;
            if (mReader.IsConnected)
            {
                ret = mReader.StopInventory();
                if (ret == 0)
                {
                    deviceStatusAction?.Invoke();
                }
                else
                {
                    errorAction?.Invoke(App.Instance.LangMap["StopFailed"].ToString());
                }
            }
            Response(33, ret);
        }

        /// <summary>
        /// Cached antenna power in the units shown to the user, which is the reader value divided
        /// by 100; read by HomeViewModel.GetStatus.
        /// </summary>
        public int Power { get; set; }

        public void SetAntConfig(AntConfig config)
        {
            int ret = -1;
            if (mReader.IsConnected)
            {
                ret = mReader.SetAntConfig(config);
                if (ret == 0)
                {
                    // Cached only after the reader accepts the setting, so a failure leaves the
                    // previous value.
                    Power = config.Power / 100;
                }
            }
            if (ret != 0)
            {
                errorAction?.Invoke(App.Instance.LangMap["SetFailure"].ToString());
            }
            // The UI is refreshed even on failure, so its controls return to the cached values.
            deviceStatusAction?.Invoke();
            Response(3, ret);
        }

        public void GetAntConfig(int antId)
        {
            int ret = -1;
            if (mReader.IsConnected)
            {
                AntConfig config;
                ret = mReader.GetAntConfig(antId, out config);
                if (ret == 0)
                {
                    Power = config.Power / 100;
                    // On success, the answer is an Ant object holding the raw reader power, such
                    // as 2500, not the divided cached value, and no separate Result is sent.
                    var ant = new Ant
                    {
                        cmd = 4,
                        antId = antId,
                        power = config.Power,
                        dwelltime = config.DwellTime,
                        cycle = config.Cycles,
                        status = config.Enable ? 1 : 0
                    };
                    Response(ant);
                    deviceStatusAction?.Invoke();
                    return;
                }
            }
            Response(4, ret);
        }

        /// <summary>
        /// Session and Target hold the reader's enum values as ints, which HomeViewModel uses as
        /// indexes into its S0–S3 and A/B/AB lists.
        /// </summary>
        public int Session { get; set; }
        public int Target { get; set; }

        public void SetQuery(int session, int target)
        {
            int ret = -1;
            if (mReader.IsConnected)
            {
                // The ints are cast straight to the reader's enums without range checks.
                ret = mReader.SetQuery(new Query() { Session = (Jalrinia.Data.Config.Session)session, Target = (Jalrinia.Data.Config.Target)target });
                if (ret == 0)
                {
                    Session = session;
                    Target = target;
                }
            }
            if (ret != 0)
            {
                errorAction?.Invoke(App.Instance.LangMap["SetFailure"].ToString());
            }
            deviceStatusAction?.Invoke();
            Response(9, ret);
        }

        public void GetQuery()
        {
            int ret = -1;
            if (mReader.IsConnected)
            {
                Query query;
                ret = mReader.GetQuery(out query);
                if (ret == 0)
                {
                    Session = (int)query.Session;
                    Target = (int)query.Target;
                    var q = new QueryInfo
                    {
                        cmd = 10,
                        session = Session,
                        target = Target
                    };
                    Response(q);
                    deviceStatusAction?.Invoke();
                    return;
                }
            }
            Response(10, ret);
        }

        public void SetRegion(int region)
        {
            int ret = -1;
            if (mReader.IsConnected)
            {
                // Region is not cached, so no UI refresh follows.
                ret = mReader.SetRegion((Jalrinia.Data.Config.Region)region);
            }
            if (ret != 0)
            {
                errorAction?.Invoke(App.Instance.LangMap["SetFailure"].ToString());
            }
            Response(16, ret);
        }

        public void GetRegion()
        {
            int ret = -1;
            Jalrinia.Data.Config.Region region = default;
            if (mReader.IsConnected)
            {
                ret = mReader.GetRegion(out region);
                if (ret == 0)
                {
                    var r = string.Empty;
                    // Known regions are answered with the short names that OnRecieveMsg accepts
                    // for cmd 16; any other region is answered with its enum name.
                    switch (region)
                    {
                        case Jalrinia.Data.Config.Region.FREQ_FCC:
                            r = "FCC";
                            break;
                        case Jalrinia.Data.Config.Region.FREQ_ETSI:
                            r = "ETSI";
                            break;
                        case Jalrinia.Data.Config.Region.FREQ_CHN1:
                            r = "CHN1";
                            break;
                        case Jalrinia.Data.Config.Region.FREQ_CHN2:
                            r = "CHN2";
                            break;
                        case Jalrinia.Data.Config.Region.FREQ_JPN:
                            r = "JPN";
                            break;
                        default:
                            r = region.ToString();
                            break;
                    }
                    var re = new RegionInfo
                    {
                        cmd = 17,
                        region = r
                    };
                    Response(re);
                    return;
                }
            }
            Response(17, ret);
        }

        private void OnRecieveMsg(string msg)
        {
            Log.Debug(msg);
            // Runs on the connection's thread. The message needs a string cmd; parameters are read
            // later, per command, by Params.
            var message = JsonConvert.DeserializeObject<MessageTran>(msg);
            if (message != null)
            {
                switch (message.cmd)
                {
                    case "0":
                        ConnectDevice();
                        break;
                    case "1":
                        DisconnectDevice();
                        break;
                    case "3":
                        var antsetting = Params<Ant>(message);
                        // Missing or malformed parameters jump to the default branch, which
                        // answers this command with -1.
                        if (antsetting == null) goto default;
                        // The client's fields map one to one. Power is passed in reader units,
                        // such as 2500, and status 1 enables the antenna while any other value
                        // disables it.
                        SetAntConfig(new AntConfig()
                        {
                            AntId = antsetting.antId,
                            Power = antsetting.power,
                            DwellTime = antsetting.dwelltime,
                            Cycles = antsetting.cycle,
                            Enable = antsetting.status == 1
                        });
                        break;
                    case "4":
                        var ant = Params<Ant>(message);
                        if (ant == null) goto default;
                        GetAntConfig(ant.antId);
                        break;
                    case "9":
                        var queryInfo = Params<QueryInfo>(message);
                        if (queryInfo == null) goto default;
                        SetQuery(queryInfo.session, queryInfo.target);
                        break;
                    case "10":
                        GetQuery();
                        break;
                    case "16":
                        var regionInfo = Params<RegionInfo>(message);
                        if (regionInfo == null) goto default;

                        int reg = 0;
                        // CHN is accepted as an alias for CHN1. Any other text is tried as the
                        // numeric region value: "2" sets region 2, while non-numeric text leaves
                        // reg at 0, since TryParse yields 0 on failure.
                        switch (regionInfo.region)
                        {
                            case "FCC":
                                reg = (int)Jalrinia.Data.Config.Region.FREQ_FCC;
                                break;
                            case "ETSI":
                                reg = (int)Jalrinia.Data.Config.Region.FREQ_ETSI;
                                break;
                            case "CHN":
                            case "CHN1":
                                reg = (int)Jalrinia.Data.Config.Region.FREQ_CHN1;
                                break;
                            case "CHN2":
                                reg = (int)Jalrinia.Data.Config.Region.FREQ_CHN2;
                                break;
                            case "JPN":
                                reg = (int)Jalrinia.Data.Config.Region.FREQ_JPN;
                                break;
                            default:
                                int.TryParse(regionInfo.region, out reg);
                                break;
                        }
                        SetRegion(reg);
                        break;
                    case "17":
                        GetRegion();
                        break;
                    case "32":
                        StartInventory();
                        break;
                    case "34":
                        ConnectAndStartInventory();
                        break;
                    case "33":
                        StopInventory();
                        break;
                    default:
                        // An unknown command, or one whose parameters are missing or malformed, is
                        // answered with code -1, under cmd -1 when the command is no number.
                        Response(int.TryParse(message.cmd, out int cmd) ? cmd : -1, -1);
                        break;
                }
            }
        }

        /// <summary>
        /// The command's parameters, or null when it has none or they are not that object.
        /// </summary>
        private static T Params<T>(MessageTran message) where T : class
        {
            try
            {
                // The params value is turned back into JSON text and parsed again as T, so any
                // object that fits T works, such as {"antId":0} for Ant.
                return message.@params == null ? null : JsonConvert.DeserializeObject<T>(message.@params.ToString());
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private void Response(int cmd, int code)
        {
            // Plain answers carry only the echoed cmd and a code, where 0 means the reader call
            // succeeded.
            var result = new Result() { cmd = cmd, code = code };
            Response(result);
            Log.Debug($"Cmd: {cmd}, Code: {code}");
        }

        private void Response(object obj)
        {
            // Serialized outside the lock; only the send is guarded. With no current or available
            // connection, the answer is discarded.
            var result = JsonConvert.SerializeObject(obj);
            lock (_lock)
            {
                if (socket != null && socket.IsAvailable)
                {
                    socket.Send(result);
                    Log.Debug(result ?? "");
                }
            }
        }
    }
}
