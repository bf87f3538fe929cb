/*
 * Holds one RFID-style tag read: timestamp, antenna id, signal strength, and the EPC, TID and data
 * strings, plus a one-line text form.
 */
namespace Jalrinia.Data
{
    public class TagDataCallbackEventArgs
    {
        public long Timestamp { get; set; }
        public int AntId { get; set; }
        public float Rssi { get; set; }
        public string Epc { get; set; }
        public string Tid { get; set; }
        public string Data { get; set; }


        /// <summary>
        /// Builds "TagData(Name = value, ...)" using nameof, so the labels follow property renames;
        /// null strings print as empty.
        /// </summary>
        public override string ToString()
        {
            return $"TagData({nameof(Timestamp)} = {Timestamp}, {nameof(AntId)} = {AntId}, {nameof(Rssi)} = {Rssi}, {nameof(Epc)} = {Epc}, {nameof(Tid)} = {Tid}, {nameof(Data)} = {Data})";
        }
    }
}
