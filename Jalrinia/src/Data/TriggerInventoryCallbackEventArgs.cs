/*
 * Carries one trigger-inventory callback result as settable properties, and ToString renders every
 * field on one readable line.
 */
using System;
using Jalrinia.Data.Config;

namespace Jalrinia.Data
{
    public class TriggerInventoryCallbackEventArgs
    {
        public GPI Gpi { get; set; }
        public Int32 Power { get; set; }
        public Int64 Timestamp { get; set; }
        public Int32 Ant { get; set; }
        public float Rssi { get; set; }
        public string Epc { get; set; }
        public string Tid { get; set; }
        public Int32 Code { get; set; }
        /// <summary>
        /// State starts as true unless a caller sets it otherwise.
        /// </summary>
        public bool State { get; set; } = true;

        public override string ToString()
        {
            // Fields appear in declaration order, each labelled with its property name.
            return string.Format("TriggerInventoryData(Gpi = {0}, Power = {1}, Timestamp = {2}, Ant = {3}, Rssi = {4}, Epc = {5}, Tid = {6}, Code = {7}, State = {8})", Gpi.ToString(), Power, Timestamp, Ant, Rssi, Epc, Tid, Code, State);
        }
    }
}
