/*
 * Holds a sale with counters for repeating it. TotalNumber starts at -1, CurrentNumber and
 * CycleTrackCount start at 0, and the constructor marks it active.
 */
using ZaldeTro.Dranerel.Base;

namespace ZaldeTro.Dranerel.InventoryTransactions
{
    public class RecurringSale : BusinessObject
    {
        public ISale Sale { get; set; }
        public int Frequency { get; set; }
        public int TotalNumber { get; set; } = -1;
        public int CurrentNumber { get; set; } = 0;
        public int CycleTrackCount { get; set; } = 0;
        public bool IsActive { get; set; }

        public RecurringSale(ISale sale,int createdBy)
        {
            Sale = sale;
            associatedUser = createdBy;
            IsActive = true;
        }
    }
}
