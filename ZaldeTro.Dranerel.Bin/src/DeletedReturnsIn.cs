/*
 * Records a deleted incoming return. The client, creator and location are handed to ReturnsIn, and
 * the deletion name, ID and time are added so it matches IDeletedBusinessTransaction.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;
using System;

namespace ZaldeTro.Dranerel.Bin
{
    public class DeletedReturnsIn : ReturnsIn, IDeletedBusinessTransaction
    {
        public DeletedReturnsIn(Client client, int createdBy, BusinessLocation location,
            string deletedByName, int deletedByID, DateTime deletedOn) :
            base(client, createdBy, location)
        {
            // This body only stores the values; it adds no checks of its own.
            this.DeletedByName = deletedByName;
            this.DeletedByID = deletedByID;
            this.DeletedOn = deletedOn;
        }
    }
}
