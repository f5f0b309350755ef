/*
 * Holds rows for history grids: stock movements for an item, and business transactions. Each row
 * has a serial number, a running balance and a party name, and the running balance is stored as
 * given rather than summed from earlier rows here.
 */
using System;

namespace ZaldeTro.Dranerel.dto
{
    public class InventoryHistoryItem
    {
        public int SNo { get; set; }
        public int ID { get; set; }

        public string Transaction { get; set; } = "";
        public decimal Quantity { get; set; }
        /// <summary>
        /// Defaults to the moment the row object is built, not the time of the movement.
        /// </summary>
        public DateTime Created { get; set; } = DateTime.Now;
        public decimal RunningBalance { get; set; }
        public string Party { get; set; } = "";
        public string AssociatedUserName { get; set; } = "";
    }

    public class TransactionHistoryItem
    {
        public int SNo { get; set; }

        public DateTime TransactionDate { get; set; }
        public int ID { get; set; }

        public int SessionId { get; set; }

        public string TypeName { get; set; } = "";
        public DateTime Created { get; set; } = DateTime.Now;
        public string LocationName { get; set; } = "";
        public string AssociatedUserName { get; set; } = "";

        public virtual decimal TotalAmount { get; set; }

        public decimal RunningBalance { get; set; }

        public string Party { get; set; } = "";
    }
}
