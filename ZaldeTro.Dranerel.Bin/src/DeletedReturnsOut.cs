/*
 * Keeps a deleted outgoing return. ReturnsOut is built from the supplier, creator and location,
 * and the deletion name, ID and time are then stored for IDeletedBusinessTransaction.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;
using System;

namespace ZaldeTro.Dranerel.Bin
{
    public class DeletedReturnsOut : ReturnsOut, IDeletedBusinessTransaction
    {
        public DeletedReturnsOut(Supplier supplier,int createdBy, BusinessLocation location, 
            string deletedByName, int deletedByID, DateTime deletedOn) :
            base(supplier, createdBy, location)
        {
            // Assignments happen after base construction, and none of the deletion values is
            // checked here.
            this.DeletedByName = deletedByName;
            this.DeletedByID = deletedByID;
            this.DeletedOn = deletedOn;
        }
    }
}
