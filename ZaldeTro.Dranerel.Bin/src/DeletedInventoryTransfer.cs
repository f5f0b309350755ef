/*
 * Turns an inventory transfer into a deleted record. The first four constructor arguments go
 * unchanged to the InventoryTransfer constructor, and the deleting user's name, ID and time are
 * kept so the record fits IDeletedBusinessTransaction.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using System;

namespace ZaldeTro.Dranerel.Bin
{
    public class DeletedInventoryTransfer : InventoryTransfer, IDeletedBusinessTransaction
    {
        public DeletedInventoryTransfer(IBusinessLocation fromlocation, IBusinessLocation toLocation, int createdBy, BusinessLocation location,
            string deletedByName, int deletedByID, DateTime deletedOn) :
            base(fromlocation, toLocation, createdBy, location)
        {
            // The base constructor has already run here, and this body does no checks of its own
            // on the deletion values.
            this.DeletedByName = deletedByName;
            this.DeletedByID = deletedByID;
            this.DeletedOn = deletedOn;
        }
    }
}
