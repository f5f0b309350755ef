/*
 * Rebuilds a deleted purchase. Supplier, creator ID and location go to the Purchase constructor,
 * then the deletion name, ID and time are stored so it can be listed through
 * IDeletedBusinessTransaction.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;
using System;

namespace ZaldeTro.Dranerel.Bin
{
    public class DeletedPurchase : Purchase, IDeletedBusinessTransaction
    {
        public DeletedPurchase(Supplier supplier,int createdBy, BusinessLocation location, 
            string deletedByName, int deletedByID, DateTime deletedOn) :
            base(supplier, createdBy, location)
        {
            // These are stored exactly as passed; the constructor does no checks of its own.
            this.DeletedByName = deletedByName;
            this.DeletedByID = deletedByID;
            this.DeletedOn = deletedOn;
        }
    }

    
}
