/*
 * Keeps a deleted sale. Sale is built from the client, creator ID and location, then the deleting
 * user's name, ID and the deletion time are stored for IDeletedBusinessTransaction.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;
using System;

namespace ZaldeTro.Dranerel.Bin
{
    public class DeletedSale : Sale, IDeletedBusinessTransaction
    {
        public DeletedSale(Client client,int createdBy, BusinessLocation location, 
            string deletedByName, int deletedByID, DateTime deletedOn) :
            base(client, createdBy,location)
        {
            // Values are taken as given, and this constructor adds no checks of its own.
            this.DeletedByName = deletedByName;
            this.DeletedByID = deletedByID;
            this.DeletedOn = deletedOn;
        }
    }
}
