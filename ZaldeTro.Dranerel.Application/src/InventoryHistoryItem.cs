/*
 * A plain record for one line of an item's stock history: the transaction, quantity, balance after
 * it, party and user, with Created defaulting to the moment of construction.
 */
using ZaldeTro.Dranerel.Inventory;
using System;

namespace ZaldeTro.Dranerel.Application
{
    public class InventoryHistoryItem
    {
        public int SNo { get; set; }
        public int ID { get; set; }
        public string Transaction { get; set; } = "";
        public DateTime Created { get; set; } = DateTime.Now;
        public decimal Quantity { get; set; }
        public decimal RunningBalance { get; set; }
        public string Party { get; set; } = "";
        public string AssociatedUserName { get; set; } = "";
    }
}
