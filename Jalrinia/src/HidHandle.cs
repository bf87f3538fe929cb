/*
 * Lists HID device interface paths once, at construction, then on Connect opens the first path
 * whose vendor and product IDs equal VID and PID and wraps its handle in a FileStream. Connect
 * reads the input and output report lengths from the device's capabilities, sizes the send buffer
 * from them and starts a chain of asynchronous reads. Each completed read drops the leading
 * report-ID byte, hands the rest to the callback stored by OnReceive and issues the next read.
 * Disonnect closes the stream and handle and resets m_Device to -1, which ReadCompleted checks to
 * end the chain.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Win32.SafeHandles;
using Jalrinia.Data;
using Jalrinia.Util;
using System.Collections.Generic;
//==========================================================
// 名稱：DbsMobile_Net
// 功能描述：讀卡機-USB操作類
//==========================================================
namespace Jalrinia
{
    /// <summary>
    /// USB數據模型類
    /// </summary>
    public class Report : EventArgs
    {
        /// <summary>
        /// 接收到的報表編號
        /// </summary>
        public readonly byte reportID;
        /// <summary>
        /// 保存報表中接收的數據
        /// </summary>
        public readonly byte[] reportBuff;
        /// <summary>
        /// 初始化這個類
        /// </summary>
        /// <param name="id">報表號</param>
        /// <param name="arrayBuff">讀取到的數據</param>
        public Report(byte id, byte[] arrayBuff)
        {
            reportID = id;
            reportBuff = arrayBuff;
        }
    }

    /// <summary>
    /// USB操作
    /// </summary>
    public class HidHandle : IConnectHandle
    {
        /// <summary>
        /// 設備句柄文件讀寫流
        /// </summary>
        private FileStream m_objHidDevice;
        /// <summary>
        /// 設備句柄
        /// </summary>
        private IntPtr m_Device;
        /// <summary>
        /// PID
        /// </summary>
        public int PID { get; set; } = 0x100;
        /// <summary>
        /// VID
        /// </summary>
        public int VID { get; set; } = 0x2FE3;
        /// <summary>
        /// 輸出報表緩存區長度
        /// </summary>
        private int m_iOutputReportLength;
        /// <summary>
        /// 接收報表緩存區長度
        /// </summary>
        private int m_iInputReportLength;
        /// <summary>
        /// 發送數據緩存區
        /// </summary>
        private byte[] m_bytSendBuffer;
        /// <summary>
        /// Api操作
        /// </summary>
        private readonly WindowsAPI windowsApi = new WindowsAPI();
        /// <summary>
        /// hid設備列表
        /// </summary>
        private readonly List<string> listHidDevice;
        /// <summary>
        /// 最大USB設備搜索量
        /// </summary>
        private readonly int MAX_USB_DEVICES = 64;
        /// <summary>
        /// 委托
        /// </summary>
        private Action<byte[]> action;
        /// <summary>
        /// 構造函數
        /// </summary>
        public HidHandle()
        {
            m_objHidDevice = null;
            m_Device = new IntPtr(-1);
            listHidDevice = new List<string>();
            // The path list is built only here, so a device attached after construction is not
            // seen by Connect. VID and PID can still be changed before Connect, because matching
            // happens there.
            GetDeviceList(ref listHidDevice);
        }
        /// <summary>
        /// 打開USB設備
        /// </summary>
        /// <returns>是否打開成功</returns>
        public bool Connect()
        {
            try
            {
                for (int iIndex = 0; iIndex < listHidDevice.Count; iIndex++)
                {

                    IntPtr _device = windowsApi.CreateDeviceFile(listHidDevice[iIndex]);

                    // -1 marks a handle that failed to open, and m_Device uses the same value when
                    // nothing is open.
                    if (_device == new IntPtr(-1))
                        continue;

                    HIDD_ATTRIBUTES stAttributes;
                    windowsApi.GetDeviceAttribute(_device, out stAttributes);
                    // A handle that does not match is closed at the end of the loop body. A
                    // matching handle is kept and returned through m_Device.
                    if (stAttributes.VendorID == VID && stAttributes.ProductID == PID)
                    {

                        //--聲明臨時變量
                        IntPtr lpData;
                        //--獲取讀卡機設備屬性
                        windowsApi.GetPreparseData(_device, out lpData);
                        HIDP_CAPS myCap;
                        windowsApi.GetCaps(lpData, out myCap);
                        //--釋放內存
                        windowsApi.FreePreparseData(lpData);
                        //--創建輸出緩存區
                        m_iOutputReportLength = myCap.OutputReportByteLength;
                        m_iInputReportLength = myCap.InputReportByteLength;
                        //--打開HID設備
                        m_objHidDevice = new FileStream(new SafeFileHandle(_device, false), FileAccess.ReadWrite,
                                                        m_iInputReportLength, true);
                        // The SafeFileHandle is created with ownsHandle false, so closing the
                        // FileStream does not release the device handle; Disonnect closes it
                        // separately.
                        m_Device = _device;

                        // The output report length includes the report-ID byte. For example, a
                        // length of 65 leaves indexes 1 to 64 for the payload in SendData.
                        m_bytSendBuffer = new byte[m_iOutputReportLength];

                        BeginAsyncRead();

                        return true;
                    }
                    windowsApi.CloseDeviceFile(_device);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// begin read hid data
        /// </summary>
        private void BeginAsyncRead()
        {
            var data = new byte[m_iInputReportLength];

            // The buffer is passed as the async state so ReadCompleted can get it back. If no
            // stream is open, no read is started.
            m_objHidDevice?.BeginRead(data, 0, m_iInputReportLength, new AsyncCallback(ReadCompleted), data);
        }



        /// <summary>
        /// 異步讀取完成後
        /// </summary>
        /// <param name="ar"></param>
        private void ReadCompleted(IAsyncResult ar)
        {
            // After Disonnect sets the handle to -1, a late completion returns here without
            // starting another read.
            if (m_Device == new IntPtr(-1)) return;

            var buffer = (byte[])ar.AsyncState;

            try
            {
                if (m_objHidDevice?.CanRead == false)
                    return;

                m_objHidDevice?.EndRead(ar);


                // The first byte is the report ID and is dropped. For example, a 65-byte input
                // report gives a 64-byte array. The byte count returned by EndRead is not used;
                // the full buffer length less one is passed on.
                var dataBuffer = new byte[buffer.Length - 1];
                Buffer.BlockCopy(buffer, 1, dataBuffer, 0, dataBuffer.Length);
                // The callback runs on the completion thread, and the next read starts only after
                // it returns.
                action?.Invoke(dataBuffer);

                BeginAsyncRead();
            }
            catch (IOException ex)
            {
                // No new read is issued after an IOException, so receiving stops until Connect is
                // called again.
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// 關閉USB
        /// </summary>
        public void Disonnect()
        {
            try
            {
                // Closing the stream does not close the device handle, because the stream does not
                // own it.
                m_objHidDevice?.Close();
                //--釋放設備句柄
                windowsApi.CloseDeviceFile(m_Device);
                m_Device = new IntPtr(-1);
            }
            catch (IOException ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// 接受數據
        /// </summary>
        /// <param name="action">action</param>
        public void OnReceive(Action<byte[]> action)
        {
            // Only one callback is stored; a later call replaces the earlier one.
            this.action = action;
        }

        /// <summary>
        /// 發送數據
        /// </summary>
        /// <param name="data">數據</param>
        public void SendData(byte[] data)
        {
            try
            {
                Utils.ZeroByte(ref m_bytSendBuffer);
                // The payload starts at index 1, behind the report-ID byte. Data longer than the
                // output length less one makes BlockCopy throw, and that exception is caught and
                // printed below.
                Buffer.BlockCopy(data, 0, m_bytSendBuffer, 1, data.Length);

                m_objHidDevice?.Write(m_bytSendBuffer, 0, m_bytSendBuffer.Length);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// 獲取hid 設備清單
        /// </summary>
        /// <param name="deviceList">device list</param>
        private void GetDeviceList(ref List<string> deviceList)
        {
            Guid gHid = Guid.Empty;
            windowsApi.GetDeviceGuid(ref gHid);
            // The class GUID filled in by GetDeviceGuid selects the set of device interfaces to
            // list.
            IntPtr hInfo = windowsApi.GetClassDevOfHandle(gHid);
            if (hInfo != IntPtr.Zero)
            {
                WindowsAPI.SP_DEVICE_INTERFACE_DATA oInterface = new WindowsAPI.SP_DEVICE_INTERFACE_DATA();
                oInterface.cbSize = Marshal.SizeOf(oInterface);
                // Only member indexes 0 to 63 are tried. A failed index is skipped with continue
                // rather than ending the scan.
                for (UInt32 MemberIndex = 0; MemberIndex < MAX_USB_DEVICES; MemberIndex++)
                {
                    if (!windowsApi.GetEnumDeviceInterfaces(hInfo, ref gHid, MemberIndex, ref oInterface))
                        continue;
                    int nLength = 0;
                    // This first call passes no buffer and only fills nLength with the size the
                    // detail data needs.
                    windowsApi.GetDeviceInterfaceDetail(hInfo, ref oInterface, IntPtr.Zero, ref nLength);
                    IntPtr pDetailData = Marshal.AllocHGlobal(nLength);

                    WindowsAPI.SP_DEVICE_INTERFACE_DETAIL_DATA structDetailData = new WindowsAPI.SP_DEVICE_INTERFACE_DETAIL_DATA();
                    structDetailData.cbSize = Marshal.SizeOf(typeof(WindowsAPI.SP_DEVICE_INTERFACE_DETAIL_DATA));
                    // cbSize is written into the start of the native buffer, where the second
                    // detail call reads it.
                    Marshal.StructureToPtr(structDetailData, pDetailData, false);

                    if (windowsApi.GetDeviceInterfaceDetail(hInfo, ref oInterface, pDetailData, ref nLength))
                    {
                        // The device path string starts after the 4-byte cbSize field and is read
                        // up to its terminator.
                        deviceList.Add(Marshal.PtrToStringAuto(pDetailData + 4));
                    }
                    // The buffer is freed on every pass, whether or not the detail call succeeded.
                    Marshal.FreeHGlobal(pDetailData);
                }
            }
            windowsApi.DestroyDeviceInfoList(hInfo);
        }
    }
}
