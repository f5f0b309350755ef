/*
 * Shared shape of every deleted transaction class here. It lets callers list them together by ID,
 * total, type name and deletion details without knowing the concrete type.
 */
using ZaldeTro.Dranerel.InventoryTransactions;
using System;

namespace ZaldeTro.Dranerel.Bin
{
    public interface IDeletedBusinessTransaction
    {
        int ID { get; set; }
        decimal TotalAmount { get; set; }

        string TypeName { get;  }

        string DeletedByName { get; set; }
        int DeletedByID { get; set; }
         DateTime DeletedOn { get; set; }
    }
}
