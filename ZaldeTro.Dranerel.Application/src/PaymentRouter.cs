/*
 * Turns a payment against a sale, a return, a purchase or an expense into the matching payment
 * document and submits it through the current activity session. Each overload stamps the document
 * with the session's host user ID and location, copies the explanation, then awaits
 * AddTransactionAsync and passes its response back. An exception thrown during that submission
 * becomes a failed response instead of propagating.
 */
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.MonetaryTransactions;
using ZaldeTro.Dranerel.Transactions;
using System;
using ZaldeTro.Dranerel.Base;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.Application
{
    public static class PaymentRouter
    {

        /// <summary>
        /// Builds a Receipt for the sale's own customer. Construction happens before the try, so an
        /// exception while building it or reading the session reaches the caller rather than
        /// becoming a failed response.
        /// </summary>
        public static async Task<FensatixResponse> PayAsync(Sale transaction, decimal amount, CashAccount cashAccount, string explanation = "")
        {
            var rc = new Receipt(ActivitySession.CurrentSession.HostUser.ID, transaction.Customer, cashAccount, ActivitySession.CurrentSession.Location, transaction, amount)
            {
                Explanation = explanation,
            };
            try
            {
                return await ActivitySession.CurrentSession.AddTransactionAsync(rc);
            }
            catch (Exception ex)
            {
                // The exception message gets ": Failed" appended, so "Timeout" becomes "Timeout:
                // Failed", returned with false as the success flag.
                return new FensatixResponse(false, $"{ex.Message}: Failed");
            }
        }

        /// <summary>
        /// Unlike the sale overload, the customer is passed in rather than taken from the return
        /// document.
        /// </summary>
        public static async Task<FensatixResponse> PayAsync(ReturnsIn transaction, decimal amount, IClient customer, CashAccount cashAccount, string explanation = "")
        {
            var rc = new CustomerPayment(ActivitySession.CurrentSession.HostUser.ID
                , customer, cashAccount, ActivitySession.CurrentSession.Location, transaction, amount, $"Original")
            {
                Explanation = explanation,
            };
            try
            {
                return await ActivitySession.CurrentSession.AddTransactionAsync(rc);
            }
            catch (Exception ex)
            {
                return new FensatixResponse(false, $"{ex.Message}: Failed");
            }
        }

        /// <summary>
        /// The supplier is likewise supplied by the caller, alongside the purchase the payment
        /// settles.
        /// </summary>
        public static async Task<FensatixResponse> PayAsync(Purchase purchase, decimal amount, ISupplier supplier, CashAccount account,  string explanation = "")
        {
            var rc = new SupplierPayment(ActivitySession.CurrentSession.HostUser.ID, supplier, account, ActivitySession.CurrentSession.Location, purchase, amount, $"Original")
            {
                Explanation = explanation,
            };
            try
            {
                return await ActivitySession.CurrentSession.AddTransactionAsync(rc);
            }
            catch (Exception ex)
            {
                return new FensatixResponse(false, $"{ex.Message}: Failed");
            }
        }

        /// <summary>
        /// The amount comes first in this overload, and the document carries no party, only the
        /// account and the expense.
        /// </summary>
        public static async Task<FensatixResponse> PayAsync(decimal amount, Transactions.Expense expense, CashAccount account, string explanation = "")
        {
            var rc = new ExpensePayment(ActivitySession.CurrentSession.HostUser.ID, account, expense, ActivitySession.CurrentSession.Location, amount, $"Original")
            {
                Explanation = explanation,
            };
            try
            {
                return await ActivitySession.CurrentSession.AddTransactionAsync(rc);
            }
            catch (Exception ex)
            {
                return new FensatixResponse(false, $"{ex.Message}: Failed");
            }
        }
    }
}
