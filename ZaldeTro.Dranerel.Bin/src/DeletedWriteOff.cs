/*
 * Keeps a deleted write-off. It derives from Adjustment, passing the expense, creator and location
 * to that constructor, then stores the deletion name, ID and time for IDeletedBusinessTransaction.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;
using System;

namespace ZaldeTro.Dranerel.Bin
{
    public class DeletedWriteOff : Adjustment, IDeletedBusinessTransaction
    {
        public DeletedWriteOff(Expense expense, int createdBy, BusinessLocation location, 
            string deletedByName, int deletedByID, DateTime deletedOn) :
            base(expense, createdBy, location)
        {
            // This constructor stores the deletion values without any checks of its own.
            this.DeletedByName = deletedByName;
            this.DeletedByID = deletedByID;
            this.DeletedOn = deletedOn;
        }
    }
}
