/*
 * Managed copies of the Windows HID structures HIDD_ATTRIBUTES and HIDP_CAPS, for P/Invoke calls
 * into the HID API. Their fields follow the native order, and C# structs use sequential layout by
 * default.
 */
using System.Runtime.InteropServices;

namespace Jalrinia
{
    public struct HIDD_ATTRIBUTES
    {
        /// <summary>
        /// In the Windows HID API, Size must hold this structure's size before the attributes are
        /// requested.
        /// </summary>
        public int Size;
        public ushort VendorID;
        public ushort ProductID;
        public ushort VersionNumber;
    }

    public struct HIDP_CAPS
    {
        public ushort Usage;
        public ushort UsagePage;
        public ushort InputReportByteLength;
        public ushort OutputReportByteLength;
        public ushort FeatureReportByteLength;
        /// <summary>
        /// Inlines exactly 17 ushorts, so every field after it lines up with its native offset.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 17)]
        public ushort[] Reserved;
        public ushort NumberLinkCollectionNodes;
        public ushort NumberInputButtonCaps;
        public ushort NumberInputValueCaps;
        public ushort NumberInputDataIndices;
        public ushort NumberOutputButtonCaps;
        public ushort NumberOutputValueCaps;
        public ushort NumberOutputDataIndices;
        public ushort NumberFeatureButtonCaps;
        public ushort NumberFeatureValueCaps;
        public ushort NumberFeatureDataIndices;
    }
}
