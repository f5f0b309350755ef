/*
 * Gives a purchase order the deletion details that IDeletedBusinessTransaction needs.
 * PurchaseOrder receives the supplier, creator and location, and this subclass adds who deleted it
 * and when.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;
using System;

namespace ZaldeTro.Dranerel.Bin
{
    public class DeletedPurchaseOrder : PurchaseOrder, IDeletedBusinessTransaction
    {
        public DeletedPurchaseOrder(Supplier supplier,int createdBy, BusinessLocation location,
            string deletedByName, int deletedByID, DateTime deletedOn) :
            base(supplier, createdBy, location)
        {
            // A null name or default date is not rejected by this constructor.
            this.DeletedByName = deletedByName;
            this.DeletedByID = deletedByID;
            this.DeletedOn = deletedOn;
        }
    }
}
