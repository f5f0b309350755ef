using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Application;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.DtoMapper.Base;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.Transactions;
using MelveRo.DataAccess;

namespace MelveRo.NonUI_Classes
{
    /// <summary>
    /// Creates the per-login CashHandlingSession and restores the PendingTransactions /
    /// TransactionHistory / Queue from the server.
    /// </summary>
    internal static class SessionBootstrapper
    {
        /// <summary>
        /// Registers the session on the server first, then builds the local session from the
        /// result. The DTOs carry only the fields the server needs: IDs, company and inactive
        /// flags. The machine name ties the session to this workstation.
        /// </summary>
        internal static async Task<CashHandlingSession> StartAsync(IApplicationUser user, IBusinessLocation location)
        {
            // Register the open session window on the server.
            ActivitySessionDTO sessionDto = await App.Get<IActivitySessionRepository>()
                .InitializeAsync(
                    new ApplicationUserDTO
                    {
                        ID = user.ID,
                        CompanyId = user.CompanyId,
                        IsInactive = user.IsInactive
                    },
                    new BusinessLocationDTO
                    {
                        ID = location.ID,
                        IsInactive = location.IsInactive
                    },
                    user.CompanyId,
                    Environment.MachineName);

            // The session is built even when the server returns no session record. In that case ID
            // and StartTime keep their defaults.
            CashHandlingSession session = new CashHandlingSession(
                user, location,
                App.Get<ISaleRepository>(),
                App.Get<IPurchaseRepository>(),
                App.Get<IReturnsInRepository>(),
                App.Get<IReturnsOutRepository>(),
                App.Get<IAdjustmentRepository>(),
                App.Get<IInventoryTransferRepository>(),
                App.Get<IPurchaseOrderRepository>(),
                App.Get<ISivRepository>(),
                App.Get<ISrvRepository>(),
                App.Get<IRequisitionRepository>(),
                App.Get<IReceiptRepository>(),
                App.Get<ICustomerPaymentRepository>(),
                App.Get<ISupplierPaymentRepository>(),
                App.Get<IExpensePaymentRepository>(),
                App.Get<ICashTransferRepository>(),
                App.Get<TransactionDtoMappers>());

            if (sessionDto != null)
            {
                session.ID = sessionDto.ID;
                session.StartTime = sessionDto.StartTime;
            }

            // Publishes the session as the current one, so later calls such as
            // RefreshCashierQueueAsync read it through ActivitySession.CurrentSession.
            ActivitySession.SetCurrentSession(session);
            return session;
        }

        /// <summary>Restores the session's transactions (limit 500) and its totals: every one goes
        /// into TransactionHistory, and those with an outstanding balance also into
        /// PendingTransactions.</summary>
        internal static async Task RestoreAllTransactionsAsync(ActivitySession session)
        {
            // Only the first page of 500 is fetched. Transactions beyond that are not restored
            // into either list.
            IReadOnlyList<MinimalBusinessTransactionDto> transactions =
                await App.Get<ICashHandlingSessionRepository>()
                    .RestoreAllTransactionsAsync(session.ID, 1, 500);

            // The history, the pending list and the totals are rebuilt from what is stored.
            session.ResetTransactions();

            foreach (MinimalBusinessTransactionDto transaction in transactions)
                Feed(session, transaction);
        }

        /// <summary>Adds a stored transaction to a session or summary with its account type and
        /// balance: a sale on credit through AddCreditSale, anything else through AddTransaction,
        /// pending while a balance is outstanding (it still needs collecting).</summary>
        internal static void Feed(IActivityCollection target, MinimalBusinessTransactionDto transaction)
        {
            var tx = new MinimalBusinessTransaction(transaction.ID, transaction.TypeName, transaction.PartyName, transaction.TotalAmount, transaction.Created)
            {
                Balance = transaction.Balance,
                Pending = transaction.Balance > 0m,
                AccountType = transaction.AccountType == (int)CashAccountType.CashAtHand ? "Cash" : transaction.AccountType == (int)CashAccountType.CashAtBank ? "Bank" : "N/A"
            };
            if (transaction.TypeName == "Sale" && transaction.Status == (int)InvoiceStatus.Credit) target.AddCreditSale(tx);
            else target.AddTransaction(tx);
        }

        /// <summary>Replaces the current session's Queue with the cashier queue from
        /// the server; the user's own PendingTransactions is left alone.</summary>
        internal static async Task RefreshCashierQueueAsync()
        {
            // Reads page 1 of 100 for the whole company, not for the session or the user.
            IReadOnlyList<MinimalBusinessTransactionDto> transactions =
                await App.Get<ICashHandlingSessionRepository>()
                    .RefreshCashierQueueAsync(DtoBridge.CurrentCompanyId, 1, 100);

            // Requires StartAsync (or another SetCurrentSession call) to have run first, because
            // the current session is used without a check.
            ActivitySession session = ActivitySession.CurrentSession;
            // The queue is rebuilt from scratch on every refresh, so entries the server no longer
            // returns disappear.
            session.Queue.Clear();
            
            foreach (MinimalBusinessTransactionDto transaction in transactions)
            {
                session.Queue.Add(new MinimalBusinessTransaction(
                    transaction.ID,
                    transaction.TypeName,
                    transaction.PartyName,
                    transaction.TotalAmount,
                    transaction.Created));
            }
        }

        /// <summary>Cached lookups by ID -> the Dranerel session entity.</summary>
        internal static ActivitySession ToSessionEntity(ActivitySessionDTO dto)
        {
            // Both lookups go against cached lists. If either the user or the location is missing
            // from its cache, no entity is built and null is returned.
            App.Get<CachedApplicationUserRepository>().AllById.TryGetValue(dto.HostUserId, out ApplicationUser? user);
            App.Get<CachedBusinessLocationRepository>().AllById.TryGetValue(dto.LocationId, out BusinessLocation? location);
            return user != null && location != null
                ? ActivitySessionDtoMapper.FromDto(dto, user, location)
                : null;
        }
    }
}
