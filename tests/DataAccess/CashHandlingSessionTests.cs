/*
 * Tests CashHandlingSession.RemoveTransactionAsync for two kinds of transaction. A purchase is
 * removed only while it is still pending, and an expense payment only when the current principal
 * holds the Super role. The session gets only the purchase and expense-payment repositories, as
 * in-memory fakes that record the IDs they delete, and every other repository argument is null.
 * Each test first lists the transaction in the session's history through Listed, so it can check
 * that a successful removal also drops that entry.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.MonetaryTransactions;
using ZaldeTro.Dranerel.Transactions;

namespace Dranerel.Tests.DataAccess;

[Collection("ActivitySession")]
public class CashHandlingSessionTests
{
    private readonly ApplicationUser cashier = new("Kofi", "kofi@example.org") { ID = 3 };
    private readonly BusinessLocation till = new("Front", null, 1, 0) { ID = 1 };
    private readonly Purchases purchases = new();
    private readonly ExpensePayments expensePayments = new();
    private readonly CashHandlingSession session;

    public CashHandlingSessionTests()
    {
        session = new CashHandlingSession(cashier, till, null, purchases, null, null, null, null, null, null,
            null, null, null, null, null, expensePayments, null, null) { ID = 11 };
        // The session under test is also made current, for code that reads the current session.
        ActivitySession.SetCurrentSession(session);
    }

    /// <summary>
    /// Builds a history entry from the transaction's ID, type name, party name, total and creation
    /// time, adds it to the session's history and returns it so the test can look for it
    /// afterwards.
    /// </summary>
    private MinimalBusinessTransaction Listed(BusinessTransaction tx)
    {
        var entry = new MinimalBusinessTransaction(tx.ID, tx.TypeName, tx.Party.Name, tx.TotalAmount, tx.Created);
        session.TransactionHistory.Add(entry);
        return entry;
    }

    [Fact]
    public async Task A_stock_document_is_deleted_only_while_pending()
    {
        // A status of Paid makes this purchase count as processed; the second purchase keeps its
        // default, pending status.
        var processed = new Purchase(new Supplier("Acme", 1), 3, till) { ID = 40, Status = InvoiceStatus.Paid };
        var pending = new Purchase(new Supplier("Acme", 1), 3, till) { ID = 41 };
        var entry = Listed(pending);

        var refused = await session.RemoveTransactionAsync(processed);
        var deleted = await session.RemoveTransactionAsync(pending);

        Assert.False(refused.Status);
        Assert.Equal("Transaction Has Been Processed", refused.Response);
        Assert.True(deleted.Status);
        // Only 41 reached the repository, so the refused removal never called DeleteAsync.
        Assert.Equal(new[] { 41 }, purchases.Deleted);
        Assert.DoesNotContain(entry, session.TransactionHistory);
    }

    [Fact]
    public async Task A_money_transaction_is_deleted_only_by_a_Super_user()
    {
        var account = new CashAccount("Till", 1) { ID = 2, AccountType = CashAccountType.CashAtHand };
        var payment = new ExpensePayment(3, account, new Expense("Fuel", 1), till, 50m) { ID = 60 };
        var entry = Listed(payment);
        // The principal is global to the thread, so it is saved here and restored in finally for
        // the other tests in the collection.
        var previous = Thread.CurrentPrincipal;
        try
        {
            // The cashier has no Super role yet, so the first removal is refused.
            Thread.CurrentPrincipal = cashier;
            var refused = await session.RemoveTransactionAsync(payment);
            // The role is added to the same object that is the current principal, so the second
            // call sees it.
            cashier.AddUserRole("Super");
            var deleted = await session.RemoveTransactionAsync(payment);

            Assert.False(refused.Status);
            Assert.Equal("You are not Allowed to do This!", refused.Response);
            Assert.True(deleted.Status);
            Assert.Equal(new[] { 60 }, expensePayments.Deleted);
            Assert.DoesNotContain(entry, session.TransactionHistory);
        }
        finally
        {
            Thread.CurrentPrincipal = previous;
        }
    }

    /// <summary>
    /// DeleteAsync records the ID and reports success; every other member throws
    /// NotSupportedException, so any unexpected call fails the test.
    /// </summary>
    private sealed class Purchases : IPurchaseRepository
    {
        public List<int> Deleted { get; } = [];
        public Task<FensatixResponse> DeleteAsync(int id) { Deleted.Add(id); return Task.FromResult(new FensatixResponse(true, "Success")); }
        public Task<PurchaseDto> RetrieveAsync(int id) => throw new NotSupportedException();
        public Task<FensatixResponse> SaveAsync(PurchaseDto entity, int companyId) => throw new NotSupportedException();
        public Task<FensatixResponse> UpdateAsync(PurchaseDto entity) => throw new NotSupportedException();
        public Task<List<PurchaseDto>> GetManyAsync(DateTime startDate, DateTime endDate, int companyId) => throw new NotSupportedException();
        public Task<FensatixResponse> MarkAsCreditAsync(PurchaseDto transaction, int sessionId) => throw new NotSupportedException();
    }

    /// <summary>
    /// Same recording fake as Purchases, for expense payments.
    /// </summary>
    private sealed class ExpensePayments : IExpensePaymentRepository
    {
        public List<int> Deleted { get; } = [];
        public Task<FensatixResponse> DeleteAsync(int id) { Deleted.Add(id); return Task.FromResult(new FensatixResponse(true, "Success")); }
        public Task<ExpensePaymentDto> RetrieveAsync(int id) => throw new NotSupportedException();
        public Task<FensatixResponse> SaveAsync(ExpensePaymentDto entity, int companyId) => throw new NotSupportedException();
        public Task<FensatixResponse> UpdateAsync(ExpensePaymentDto entity) => throw new NotSupportedException();
        public Task<List<ExpensePaymentDto>> GetManyAsync(DateTime startDate, DateTime endDate, int companyId) => throw new NotSupportedException();
    }
}
