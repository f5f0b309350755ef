/*
 * Abstract base for money transactions, holding identifiers, user, session, location, account,
 * date, total, type info and an optional explanation. Only subclasses can be instantiated. Created
 * is stamped with local time when the object is constructed, and TypeInfo starts null until
 * assigned.
 */
using System;

namespace ZaldeTro.Dranerel.dto.Base
{
    public abstract class MonetaryTransactionDto
    {
        public int ID { get; set; }
        public int AssociatedUser { get; set; }
        public int SessionId { get; set; }
        public DateTime TransactionDate { get; set; }
        public int LocationId { get; set; }
        public decimal TotalAmount { get; set; }
        public TransactionTypeInfoDto TypeInfo { get; set; }
        public DateTime Created { get; set; } = DateTime.Now;
        public string AssociatedUserName { get; set; } = "";
        public string LocationName { get; set; } = "";
        public int AccountId { get; set; }
        public string? Explanation { get; set; }
    }
}
