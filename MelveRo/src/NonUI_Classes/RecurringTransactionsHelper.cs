using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using MelveRo.DataAccess;

namespace MelveRo.NonUI_Classes
{
    /// <summary>
    /// Raises new sales from the active recurring sales once a day at noon, driven by a UI-thread
    /// timer that the static constructor starts.
    /// </summary>
    public static class RecurringTransactionsHelper
    {
        private static System.Windows.Forms.Timer timer;
        private static DateTime lastRunDate = DateTime.MinValue;

        static RecurringTransactionsHelper()
        {
            timer = new System.Windows.Forms.Timer();
            timer.Tick += Timer_Tick;
            timer.Interval = 60000;
            timer.Start();
        }
        
        private static async void Timer_Tick(object sender, EventArgs e)
        {
            // The timer only fires at 60-second intervals and is not aligned to the clock, so the
            // sales are raised on the first tick within the two minutes from noon, once per day.
            var now = DateTime.Now;
            if (now.Hour != 12 || now.Minute > 1 || lastRunDate == now.Date) return;
            lastRunDate = now.Date;
            var recurringSales = await App.Get<IRecurringSaleRepository>().GetActiveAsync(DtoBridge.CurrentCompanyId);
            foreach (RecurringSaleDto recurringSale in recurringSales)
            {
               var sale = await App.Get<ISaleRepository>().RetrieveAsync(recurringSale.SaleId);
                // A recurring entry whose source sale no longer exists is skipped.
                if (sale is null) continue;
               await App.Get<IRecurringSaleRepository>().RaiseNew(sale,DtoBridge.CurrentCompanyId);
            }
            
        }
        /// <summary>
        /// Calling this forces the static constructor to run, which starts the timer. The return
        /// value is just the interval in milliseconds.
        /// </summary>
        public static int Register()
        {
            return timer.Interval;
        }
    }
}
