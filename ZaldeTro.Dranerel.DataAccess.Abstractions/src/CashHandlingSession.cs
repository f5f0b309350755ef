/*
 * Records a cashier's transactions for the current session: each inventory or monetary transaction
 * is mapped to a DTO, saved, updated or deleted through the repository for its concrete type, and
 * then reflected in session state. That state is TransactionHistory, PendingTransactions, Queue
 * and the running cash, bank, sales, purchase, return, refund, expense, transfer and credit
 * totals, none of which is declared in this class. Public operations run in the same order
 * throughout: validate, call the repository, and only when the response's Status is true adjust
 * the lists and totals and raise a notification. The private save, update and delete helpers
 * choose a repository by pattern matching and return null for types they do not handle.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;
using ZaldeTro.Dranerel.MonetaryTransactions;
using ZaldeTro.Dranerel.Stocktaking;
using ZaldeTro.Dranerel.Transactions;
using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.DtoMapper;
using SaleDto = ZaldeTro.Dranerel.dto.Transactions.Inventory.SaleDto;
using ReceiptDto = ZaldeTro.Dranerel.dto.Transactions.Monetary.ReceiptDto;
using CashTransferDto = ZaldeTro.Dranerel.dto.Transactions.Monetary.CashTransferDto;
using CustomerPaymentDto = ZaldeTro.Dranerel.dto.Transactions.Monetary.CustomerPaymentDto;
using SupplierPaymentDto = ZaldeTro.Dranerel.dto.Transactions.Monetary.SupplierPaymentDto;
using ExpensePaymentDto = ZaldeTro.Dranerel.dto.Transactions.Monetary.ExpensePaymentDto;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions;

using Receipt = MonetaryTransactions.Receipt;

/// <summary>
/// A session that persists transactions through typed repositories and keeps the base session's
/// history, pending list, queue and totals in step with what was saved.
/// </summary>
public class CashHandlingSession : ActivitySession {

  /// <summary>
  /// One repository per transaction type; the private helpers pick one by the transaction's runtime
  /// type.
  /// </summary>
  private readonly ISaleRepository saleRepository;
  private readonly IPurchaseRepository purchaseRepository;
  private readonly IReturnsInRepository returnsInRepository;
  private readonly IReturnsOutRepository returnsOutRepository;
  private readonly IAdjustmentRepository adjustmentRepository;
  private readonly IInventoryTransferRepository inventoryTransferRepository;
  private readonly IPurchaseOrderRepository purchaseOrderRepository;
  private readonly ISivRepository sivRepository;
  private readonly ISrvRepository srvRepository;
  private readonly IRequisitionRepository requisitionRepository;
  private readonly IReceiptRepository receiptRepository;
  private readonly ICustomerPaymentRepository customerPaymentRepository;
  private readonly ISupplierPaymentRepository supplierPaymentRepository;
  private readonly IExpensePaymentRepository expensePaymentRepository;
  private readonly ICashTransferRepository cashTransferRepository;
  /// <summary>
  /// Converts domain transactions to DTOs; every caller treats a null result as MappingFailure and
  /// sends nothing to a repository.
  /// </summary>
  private readonly TransactionDtoMappers mappers;

  /// <summary>
  /// Stores each dependency as given; the user and location go to the base session, whose
  /// HostUser.CompanyId accompanies every save and wallet charge.
  /// </summary>
  public CashHandlingSession(IApplicationUser user, IBusinessLocation loc,
                             ISaleRepository saleRepository,
                             IPurchaseRepository purchaseRepository,
                             IReturnsInRepository returnsInRepository,
                             IReturnsOutRepository returnsOutRepository,
                             IAdjustmentRepository adjustmentRepository,
                             IInventoryTransferRepository inventoryTransferRepository,
                             IPurchaseOrderRepository purchaseOrderRepository,
                             ISivRepository sivRepository,
                             ISrvRepository srvRepository,
                             IRequisitionRepository requisitionRepository,
                             IReceiptRepository receiptRepository,
                             ICustomerPaymentRepository customerPaymentRepository,
                             ISupplierPaymentRepository supplierPaymentRepository,
                             IExpensePaymentRepository expensePaymentRepository,
                             ICashTransferRepository cashTransferRepository,
                             TransactionDtoMappers mappers) : base(user, loc) {
    this.saleRepository = saleRepository;
    this.purchaseRepository = purchaseRepository;
    this.returnsInRepository = returnsInRepository;
    this.returnsOutRepository = returnsOutRepository;
    this.adjustmentRepository = adjustmentRepository;
    this.inventoryTransferRepository = inventoryTransferRepository;
    this.purchaseOrderRepository = purchaseOrderRepository;
    this.sivRepository = sivRepository;
    this.srvRepository = srvRepository;
    this.requisitionRepository = requisitionRepository;
    this.receiptRepository = receiptRepository;
    this.customerPaymentRepository = customerPaymentRepository;
    this.supplierPaymentRepository = supplierPaymentRepository;
    this.expensePaymentRepository = expensePaymentRepository;
    this.cashTransferRepository = cashTransferRepository;
    this.mappers = mappers;
  }

  /// <summary>
  /// Built anew on each access and returned whenever a mapper yields null.
  /// </summary>
  private static FensatixResponse MappingFailure => new(false, "Could not map the transaction for persistence.");

  /// <summary>
  /// Settles a sale against the customer's wallet: it checks the customer and the cart, enforces
  /// the credit limit, marks the sale paid in full, persists it, and on success raises the
  /// customer's balance and the session's wallet totals.
  /// </summary>
  public async Task<FensatixResponse> ChargeClientWallet(Sale transaction) {
    // An ID of 0 is taken as no customer chosen; the method returns before anything is mapped or
    // saved.
    if (transaction.Customer.ID == 0) return new(false, "A Valid Customer is Required");
    if (transaction.CartItems.Count == 0) return new(false, "There is no Item to Submit");
    // A CreditLimit of exactly -1 skips the limit check. Otherwise the charge is refused when
    // CurrentBalance - CreditLimit + Balance > 0; for example, a balance of 200, a limit of 500
    // and a sale balance of 250 give -50 and pass, while a sale balance of 400 gives 100 and
    // fails.
    if (transaction.Customer.CreditLimit != decimal.MinusOne) {
      if (transaction.Customer.CurrentBalance - transaction.Customer.CreditLimit + transaction.Balance > 0) {
        return new(false, "Insufficient Wallet Balance, Operation failed!");
      }
    }
    // Status and AmountPaid are set before mapping so that the DTO sent to the repository already
    // carries the paid state; they stay set on the sale even when the charge fails.
    transaction.Status = InvoiceStatus.Paid;
    transaction.AmountPaid = transaction.TotalAmount;
    SaleDto? dto = mappers.Sale.ToDto(transaction);
    if (dto is null) return MappingFailure;
    // The company ID comes from the session's host user, not from the sale.
    FensatixResponse feedback = await saleRepository.ChargeClientWallet(dto, HostUser.CompanyId);
    if (feedback.Status) {
      // The ID the DTO holds after a successful charge is copied back to the domain sale before it
      // is recorded in ClientWalletSales.
      transaction.ID = dto.ID;
      // The wallet balance grows by the full TotalAmount, which is also the amount AmountPaid was
      // set to above.
      transaction.Customer.CurrentBalance += transaction.TotalAmount;
      ClientWalletSales.Add(transaction.ID);
      totalWalletSales += transaction.TotalAmount;
    }
    return feedback;
  }

  /// <summary>
  /// Saves a new inventory transaction through the repository for its concrete type. A mapper
  /// returning null gives MappingFailure, and a type without a case gives null, which
  /// AddTransactionAsync treats as failure.
  /// </summary>
  private async Task<FensatixResponse> SaveTransactionAsync(InventoryTransaction transaction) {
    switch (transaction) {
      case Sale sale: {
        SaleDto? dto = mappers.Sale.ToDto(sale);
        if (dto is null) return MappingFailure;
        FensatixResponse feedback = await saleRepository.SaveAsync(dto, HostUser.CompanyId);
        // The domain object receives its ID only when the save succeeded, so a failed save leaves
        // the original ID in place.
        if (feedback.Status) sale.ID = dto.ID;
        return feedback;
      }
      case Purchase purchase: {
        PurchaseDto? p = mappers.Purchase.ToDto(purchase);
        if (p is null) return MappingFailure;
        FensatixResponse feedback = await purchaseRepository.SaveAsync(p, HostUser.CompanyId);
        if (feedback.Status) purchase.ID = p.ID;
        return feedback;
      }
      case ReturnsIn returnsIn: {
        ReturnsInDto? x = mappers.ReturnsIn.ToDto(returnsIn);
        if (x is null) return MappingFailure;
        FensatixResponse feedback = await returnsInRepository.SaveAsync(x, HostUser.CompanyId);
        if (feedback.Status) returnsIn.ID = x.ID;
        return feedback;
      }
      case ReturnsOut returnsOut: {
        ReturnsOutDto? y = mappers.ReturnsOut.ToDto(returnsOut);
        if (y is null) return MappingFailure;
        FensatixResponse feedback = await returnsOutRepository.SaveAsync(y, HostUser.CompanyId);
        if (feedback.Status) returnsOut.ID = y.ID;
        return feedback;
      }
      case Adjustment adjustment: {
        AdjustmentDto? z = mappers.Adjustment.ToDto(adjustment);
        if (z is null) return MappingFailure;
        FensatixResponse feedback = await adjustmentRepository.SaveAsync(z, HostUser.CompanyId);
        if (feedback.Status) adjustment.ID = z.ID;
        return feedback;
      }
      case InventoryTransfer transfer: {
        InventoryTransferDto? tn = mappers.InventoryTransfer.ToDto(transfer);
        if (tn is null) return MappingFailure;
        FensatixResponse feedback = await inventoryTransferRepository.SaveAsync(tn, HostUser.CompanyId);
        if (feedback.Status) transfer.ID = tn.ID;
        return feedback;
      }
      case PurchaseOrder order: {
        PurchaseOrderDto? to = mappers.PurchaseOrder.ToDto(order);
        if (to is null) return MappingFailure;
        FensatixResponse feedback = await purchaseOrderRepository.SaveAsync(to, HostUser.CompanyId);
        if (feedback.Status) order.ID = to.ID;
        return feedback;
      }
      case SIV siv: {
        SivDto? tp = mappers.Siv.ToDto(siv);
        if (tp is null) return MappingFailure;
        FensatixResponse feedback = await sivRepository.SaveAsync(tp, HostUser.CompanyId);
        if (feedback.Status) siv.ID = tp.ID;
        return feedback;
      }
      case SRV srv: {
        SrvDto? tq = mappers.Srv.ToDto(srv);
        if (tq is null) return MappingFailure;
        FensatixResponse feedback = await srvRepository.SaveAsync(tq, HostUser.CompanyId);
        if (feedback.Status) srv.ID = tq.ID;
        return feedback;
      }
      case Requisition req: {
        RequisitionDto? tr = mappers.Requisition.ToDto(req);
        if (tr is null) return MappingFailure;
        FensatixResponse feedback = await requisitionRepository.SaveAsync(tr, HostUser.CompanyId);
        if (feedback.Status) req.ID = tr.ID;
        return feedback;
      }
      // Types not listed here produce a null response rather than an error.
      default: return null;
    }
  }

  /// <summary>
  /// Deletes by ID alone, with no mapping step, so only the transaction's ID has to be valid;
  /// unmatched types yield null.
  /// </summary>
  private async Task<FensatixResponse> DeleteTransactionAsync(InventoryTransaction transaction) => transaction switch {
    Sale sale => await saleRepository.DeleteAsync(sale.ID),
    Purchase purchase => await purchaseRepository.DeleteAsync(purchase.ID),
    ReturnsIn returnsIn => await returnsInRepository.DeleteAsync(returnsIn.ID),
    ReturnsOut returnsOut => await returnsOutRepository.DeleteAsync(returnsOut.ID),
    Adjustment adjustment => await adjustmentRepository.DeleteAsync(adjustment.ID),
    InventoryTransfer transfer => await inventoryTransferRepository.DeleteAsync(transfer.ID),
    PurchaseOrder order => await purchaseOrderRepository.DeleteAsync(order.ID),
    SIV siv => await sivRepository.DeleteAsync(siv.ID),
    SRV srv => await srvRepository.DeleteAsync(srv.ID),
    Requisition req => await requisitionRepository.DeleteAsync(req.ID),
    _ => null
  };

  /// <summary>
  /// Replaces a stored inventory transaction with a new version. Each mapper result is held as the
  /// base InventoryTransactionDto and cast back to the concrete DTO for its repository; unlike
  /// saving, no company ID is passed.
  /// </summary>
  private async Task<FensatixResponse> UpdateTransactionAsync(InventoryTransaction newTransaction) {
    switch (newTransaction) {
      case Sale newSale: {
        InventoryTransactionDto? dto = mappers.Sale.ToDto(newSale);
        return dto is null ? MappingFailure : await saleRepository.UpdateAsync((SaleDto)dto);
      }
      case Purchase newPurchase: {
        InventoryTransactionDto? x = mappers.Purchase.ToDto(newPurchase);
        return x is null ? MappingFailure : await purchaseRepository.UpdateAsync((PurchaseDto)x);
      }
      case ReturnsIn newReturnsIn: {
        InventoryTransactionDto? x = mappers.ReturnsIn.ToDto(newReturnsIn);
        return x is null ? MappingFailure : await returnsInRepository.UpdateAsync((ReturnsInDto)x);
      }
      case ReturnsOut newReturnsOut: {
        InventoryTransactionDto? x = mappers.ReturnsOut.ToDto(newReturnsOut);
        return x is null ? MappingFailure : await returnsOutRepository.UpdateAsync((ReturnsOutDto)x);
      }
      case Adjustment newAdjustment: {
        InventoryTransactionDto? x = mappers.Adjustment.ToDto(newAdjustment);
        return x is null ? MappingFailure : await adjustmentRepository.UpdateAsync((AdjustmentDto)x);
      }
      case InventoryTransfer newTransfer: {
        InventoryTransactionDto? x = mappers.InventoryTransfer.ToDto(newTransfer);
        return x is null ? MappingFailure : await inventoryTransferRepository.UpdateAsync((InventoryTransferDto)x);
      }
      case PurchaseOrder newOrder: {
        InventoryTransactionDto? x = mappers.PurchaseOrder.ToDto(newOrder);
        return x is null ? MappingFailure : await purchaseOrderRepository.UpdateAsync((PurchaseOrderDto)x);
      }
      case SIV newSiv: {
        InventoryTransactionDto? x = mappers.Siv.ToDto(newSiv);
        return x is null ? MappingFailure : await sivRepository.UpdateAsync((SivDto)x);
      }
      case SRV newSrv: {
        InventoryTransactionDto? x = mappers.Srv.ToDto(newSrv);
        return x is null ? MappingFailure : await srvRepository.UpdateAsync((SrvDto)x);
      }
      case Requisition newReq: {
        InventoryTransactionDto? x = mappers.Requisition.ToDto(newReq);
        return x is null ? MappingFailure : await requisitionRepository.UpdateAsync((RequisitionDto)x);
      }
      // As with saving, an unmatched type gives null, which AlterTransactionAsync treats as
      // failure.
      default: return null;
    }
  }

  /// <summary>
  /// Saves a new monetary transaction through the repository for its type, copying the ID back on
  /// success; unmatched types give null.
  /// </summary>
  private async Task<FensatixResponse> SaveTransactionAsync(MonetaryTransaction transaction) {
    switch (transaction) {
      case Receipt receipt: {
        ReceiptDto? dto = mappers.Receipt.ToDto(receipt);
        if (dto is null) return MappingFailure;
        // A receipt against an invoice also stores the invoice's new paid total and status.
        FensatixResponse feedback = receipt.AssociatedSale is { } sale
          ? await receiptRepository.SaveAsync(dto, sale.AmountPaid, (int)sale.Status, HostUser.CompanyId)
          : await receiptRepository.SaveAsync(dto, HostUser.CompanyId);
        // The receipt receives its ID only after a successful save, whichever overload was used.
        if (feedback.Status) receipt.ID = dto.ID;
        return feedback;
      }
      case CashTransfer transfer: {
        // The cash transfer save has a single overload and carries nothing about other
        // transactions.
        CashTransferDto ?p = mappers.CashTransfer.ToDto(transfer);
        if (p is null) return MappingFailure;
        FensatixResponse feedback = await cashTransferRepository.SaveAsync(p, HostUser.CompanyId);
        if (feedback.Status) transfer.ID = p.ID;
        return feedback;
      }
      case CustomerPayment customerPayment: {
        CustomerPaymentDto ?x = mappers.CustomerPayment.ToDto(customerPayment);
        if (x is null) return MappingFailure;
        FensatixResponse feedback = await customerPaymentRepository.SaveAsync(x, HostUser.CompanyId);
        if (feedback.Status) customerPayment.ID = x.ID;
        return feedback;
      }
      case SupplierPayment supplierPayment: {
        SupplierPaymentDto ?y = mappers.SupplierPayment.ToDto(supplierPayment);
        if (y is null) return MappingFailure;
        // A payment against a purchase also stores the purchase's new paid total and status.
        FensatixResponse feedback = supplierPayment.Purchase is { } purchase
          ? await supplierPaymentRepository.SaveAsync(y, purchase.AmountPaid, (int)purchase.Status, HostUser.CompanyId)
          : await supplierPaymentRepository.SaveAsync(y, HostUser.CompanyId);
        if (feedback.Status) supplierPayment.ID = y.ID;
        return feedback;
      }
      case ExpensePayment expensePayment: {
        ExpensePaymentDto ?z = mappers.ExpensePayment.ToDto(expensePayment);
        if (z is null) return MappingFailure;
        FensatixResponse feedback = await expensePaymentRepository.SaveAsync(z, HostUser.CompanyId);
        if (feedback.Status) expensePayment.ID = z.ID;
        return feedback;
      }
      default: return null;
    }
  }

  /// <summary>
  /// Deletes a monetary transaction by ID; unmatched types yield null.
  /// </summary>
  private async Task<FensatixResponse> DeleteTransactionAsync(MonetaryTransaction transaction) => transaction switch {
    Receipt receipt => await receiptRepository.DeleteAsync(receipt.ID),
    CashTransfer transfer => await cashTransferRepository.DeleteAsync(transfer.ID),
    CustomerPayment customerPayment => await customerPaymentRepository.DeleteAsync(customerPayment.ID),
    SupplierPayment supplierPayment => await supplierPaymentRepository.DeleteAsync(supplierPayment.ID),
    ExpensePayment expensePayment => await expensePaymentRepository.DeleteAsync(expensePayment.ID),
    _ => null
  };

  /// <summary>
  /// Records a transaction in the session. An inventory transaction already marked Saved, or a
  /// monetary one with a positive ID, is only listed and announced, with no repository call and no
  /// change to totals. Any other transaction is saved first, and on success it is listed, its
  /// totals are updated and it is announced.
  /// </summary>
  public override async Task<FensatixResponse> AddTransactionAsync(BusinessTransaction tx) {
    if (tx is InventoryTransaction transaction) {
      // Built before saving so it can be listed at once when the transaction is already saved; its
      // ID and Created are refreshed below otherwise.
      var transactionRepresentation = new MinimalBusinessTransaction(transaction.ID, transaction.TypeName,
                                                                    transaction.Party.Name,
                                                                    transaction.TotalAmount, transaction.Created);
      if (transaction.Saved) {
        // Index 0 keeps the newest entry at the top of the history.
        TransactionHistory.Insert(0, transactionRepresentation);
        // Only payable transactions that are still pending join the pending list.
        if (transaction is IPayableTransaction payable && transaction.IsPending)
          PendingTransactions.Insert(0, transactionRepresentation);
        NotifyTransactionAdded(transaction);
        return new(true, "Success");
      }
      // A null response from an unhandled type falls through to FensatixResponse.Failure along
      // with unsuccessful saves.
      FensatixResponse? feedback = await SaveTransactionAsync(transaction);
      if (feedback is not null && feedback.Status) {
        // The representation was made before the save, so it is refreshed with the ID and Created
        // values the transaction holds after it.
        transactionRepresentation.ID = transaction.ID;
        transactionRepresentation.Created = transaction.Created;
        TransactionHistory.Insert(0, transactionRepresentation);
        if (transaction is IPayableTransaction && transaction.IsPending)
          PendingTransactions.Insert(0, transactionRepresentation);

        // Only sales, returns in and purchases change running totals; every other inventory type
        // is only listed and announced.
        switch (transaction) {
          case Sale sale: {
            totalSales += sale.TotalAmount;
          }
          break;
          case ReturnsIn returnsIn: {
            totalReturns += returnsIn.TotalAmount;
          }
          break;
          case Purchase purchase: {
            totalPurchases += purchase.TotalAmount;
          }
          break;
        }
        NotifyTransactionAdded(transaction);
        return feedback;
      }
      return FensatixResponse.Failure;
    }
    // A positive ID is taken as already persisted; an ID of 0 or below means the transaction still
    // has to be saved.
    if (tx is MonetaryTransaction monetaryTransaction) {
      if(monetaryTransaction.ID > 0){
        TransactionHistory.Insert(0, new(monetaryTransaction.ID, monetaryTransaction.TypeName,
                                                                    monetaryTransaction.Party.Name,
                                                                    monetaryTransaction.TotalAmount, monetaryTransaction.Created));
        NotifyTransactionAdded(monetaryTransaction);
        return new(true, "Success");
      }
      FensatixResponse? feedback = await SaveTransactionAsync(monetaryTransaction);
      if (feedback is not null && feedback.Status){
        // Built after the save, so the entry carries the ID assigned by the repository.
        TransactionHistory.Insert(0, new(monetaryTransaction.ID, monetaryTransaction.TypeName,
                                                                    monetaryTransaction.Party.Name,
                                                                    monetaryTransaction.TotalAmount, monetaryTransaction.Created));
        switch (monetaryTransaction) {
          case Receipt receipt: {
            // Amounts go to the cash or the bank total by account type; an account of any other
            // type is counted in neither.
            if(receipt.Account.AccountType == CashAccountType.CashAtHand) totalCashReceipts += receipt.TotalAmount;
            else if(receipt.Account.AccountType == CashAccountType.CashAtBank) totalBankReceipts += receipt.TotalAmount; 
            // A receipt that leaves its sale no longer pending takes that sale off the pending
            // list and the queue; the entry is found by type name and ID, and nothing happens if
            // none matches.
            if(receipt.AssociatedSale is not null && !receipt.AssociatedSale.IsPending){
              var sale = PendingTransactions.Where(x => x.TypeName == nameof(Sale) && x.ID == receipt.AssociatedSale.ID).FirstOrDefault();
              if(sale is not null) {
                PendingTransactions.Remove(sale);
                Queue.Remove(sale);
              }
            }
          }
          break;
          case CustomerPayment customerPayment: {   
            // Customer payments are counted as cash or bank refunds.
            if(customerPayment.Account.AccountType == CashAccountType.CashAtHand) cashRefunds += customerPayment.TotalAmount;
            else if(customerPayment.Account.AccountType == CashAccountType.CashAtBank) bankRefunds += customerPayment.TotalAmount;
            // A payment that settles its returns-in transaction takes it off the pending list and
            // the queue.
            if(customerPayment.AssociatedReturnsIn is not null && !customerPayment.AssociatedReturnsIn.IsPending){
              // Returns-in entries are matched by the literal type name "Returns In", not by
              // nameof.
              var returnsIn = PendingTransactions.Where(x => x.TypeName == "Returns In" && x.ID == customerPayment.AssociatedReturnsIn.ID).FirstOrDefault();
              if(returnsIn is not null) {
                PendingTransactions.Remove(returnsIn);
                Queue.Remove(returnsIn);
              }
            }
          }
          break;
          case SupplierPayment supplierPayment: {   
            // Supplier payments are counted in cashPurchases or bankPurchases, separately from
            // totalPurchases, which AddTransactionAsync raises when an inventory purchase is
            // saved.
            if(supplierPayment.Account.AccountType == CashAccountType.CashAtHand) cashPurchases += supplierPayment.TotalAmount;
            else if(supplierPayment.Account.AccountType == CashAccountType.CashAtBank) bankPurchases+= supplierPayment.TotalAmount;
            // A payment that settles its purchase takes it off the pending list and the queue.
            if(supplierPayment.Purchase is not null && !supplierPayment.Purchase.IsPending){
              var purchase = PendingTransactions.Where(x => x.TypeName == nameof(Purchase) && x.ID == supplierPayment.Purchase.ID).FirstOrDefault();
              if(purchase is not null) {
                PendingTransactions.Remove(purchase);
                Queue.Remove(purchase);
              }
            }
          }
          break;
          case ExpensePayment expensePayment: {   
            // Expense payments only change totals; they have no linked transaction to settle.
            if(expensePayment.Account.AccountType == CashAccountType.CashAtHand)  cashExpenses += expensePayment.TotalAmount;
            else if(expensePayment.Account.AccountType == CashAccountType.CashAtBank)  bankExpenses += expensePayment.TotalAmount;
          }
          break;
          case CashTransfer cashTransfer: { 
            // The source account adds the amount and the destination account subtracts it. Moving
            // 100 from cash at hand to bank gives totalCashTransfers +100 and totalBankTransfers
            // -100, while a cash-to-cash transfer adds and subtracts 100 from the same total and
            // nets to zero.
            if(cashTransfer.Account.AccountType == CashAccountType.CashAtHand) totalCashTransfers += cashTransfer.TotalAmount; 
            else if (cashTransfer.Account.AccountType == CashAccountType.CashAtBank) totalBankTransfers += cashTransfer.TotalAmount; 
            if(cashTransfer.ToAccount.AccountType == CashAccountType.CashAtHand) totalCashTransfers -= cashTransfer.TotalAmount; 
            else if (cashTransfer.ToAccount.AccountType == CashAccountType.CashAtBank) totalBankTransfers -= cashTransfer.TotalAmount; 
          }
          break;
        }
        NotifyTransactionAdded(monetaryTransaction);
        return feedback;
      }
      return FensatixResponse.Failure;
    }
    // Reached only when the transaction is neither an inventory nor a monetary transaction.
    return new(false, "Transaction is not of the expected type");
  }

  /// <summary>
  /// Marks a saved sale or purchase as credit in storage and refreshes its history entry. The sale
  /// or purchase must already be in TransactionHistory, because First throws when no entry matches.
  /// </summary>
  public override async Task<FensatixResponse> AddCreditTransactionAsync(BusinessTransaction tx) {
    if (tx is IPayableTransaction transaction) {
      switch (transaction) {
        case Sale sale: {
          SaleDto? dto = mappers.Sale.ToDto(sale);
          if (dto is null) return MappingFailure;
          // Passes the ID of the static ActivitySession.CurrentSession rather than this instance's
          // own state.
          FensatixResponse result = await saleRepository.MarkAsCreditAsync(dto, ActivitySession.CurrentSession.ID);
          if (result.Status) {
            // Only sales add to totalCredits, and they add the full TotalAmount.
            totalCredits += sale.TotalAmount;
            // The old entry's position is kept, so the refreshed entry replaces it in place.
            int i = TransactionHistory.IndexOf(TransactionHistory.Where(x => x.TypeName == nameof(Sale) && x.ID == sale.ID).First());
            TransactionHistory.RemoveAt(i);
            var saleRepresentation = new MinimalBusinessTransaction(sale.ID, sale.TypeName, sale.Party.Name,
                                                                                            sale.TotalAmount, sale.Created);
            TransactionHistory.Insert(i, saleRepresentation);
            Queue.Remove(saleRepresentation);
            NotifyTransactionAdded(sale);
            return new(true, "Success");
          }
          return result;
        }
        case Purchase purchase: {
          // A purchase is set to credit before mapping so that the stored record carries the
          // credit status.
          purchase.Status = InvoiceStatus.Credit;
          // Mapping follows the status change, so a failed mapping still leaves the purchase set
          // to credit.
          PurchaseDto? dto = mappers.Purchase.ToDto(purchase);
          if (dto is null) return MappingFailure;
          FensatixResponse result = await purchaseRepository.MarkAsCreditAsync(dto, ActivitySession.CurrentSession.ID);
          if (result.Status) {
            // Unlike the sale case, the refreshed entry goes to the front of the history, and
            // totalCredits is not changed.
            int i = TransactionHistory.IndexOf(TransactionHistory.Where(x => x.TypeName == nameof(Purchase) && x.ID == purchase.ID).First());
            TransactionHistory.RemoveAt(i);
            var purchaseRepresentation = new MinimalBusinessTransaction(purchase.ID, purchase.TypeName, purchase.Party.Name,
                                                                                                    purchase.TotalAmount, purchase.Created);
            TransactionHistory.Insert(0, purchaseRepresentation);
            Queue.Remove(purchaseRepresentation);
            NotifyTransactionAdded(purchase);
            return new(true, "Success");
          }
          return result;
        }
      }
      // Payable transactions other than sales and purchases cannot be put on credit here.
      return new(false, "Not Applicable!");
    }
    return new(false, "Transaction is not of the expected type");
  }

  /// <summary>
  /// Handles a sale paid partly in cash and partly on credit. The receipt is saved first and
  /// counted, then the sale is marked as credit; if marking the sale fails, the receipt is deleted
  /// and its amount is taken back out of the totals.
  /// </summary>
  public override async Task<FensatixResponse> AddPartPaidPartCreditTransactionAsync(BusinessTransaction tx1, BusinessTransaction tx2)
  {
    if(tx1 is Sale sale && tx2 is Receipt receipt){
      ReceiptDto? receiptDto = mappers.Receipt.ToDto(receipt);
      if (receiptDto is null) return MappingFailure;
      // Uses the plain receipt save, so no invoice paid total or status is stored with the receipt
      // here.
      FensatixResponse feedback = await receiptRepository.SaveAsync(receiptDto, HostUser.CompanyId);
      if(feedback.Status) {
        receipt.ID = receiptDto.ID; 
        if(receipt.Account.AccountType == CashAccountType.CashAtHand) totalCashReceipts += receipt.TotalAmount;
        else if(receipt.Account.AccountType == CashAccountType.CashAtBank) totalBankReceipts += receipt.TotalAmount; 
        // The sale is mapped only after the receipt has been saved and counted.
        SaleDto? saleDto = mappers.Sale.ToDto(sale);
        if (saleDto is null) return MappingFailure;
        FensatixResponse feedback2 = await saleRepository.MarkAsCreditAsync(saleDto, ActivitySession.CurrentSession.ID);
        if(!feedback2.Status) {
          // Compensates for the saved receipt when the sale cannot be marked as credit.
          await receiptRepository.DeleteAsync(receipt.ID); 
          if(receipt.Account.AccountType == CashAccountType.CashAtHand) totalCashReceipts -= receipt.TotalAmount;
          else if(receipt.Account.AccountType == CashAccountType.CashAtBank) totalBankReceipts -= receipt.TotalAmount; 
        }
        else {
          // Only the unpaid part counts as credit. For a 1000 sale with a 400 cash receipt,
          // totalCashReceipts rises by 400 and totalCredits by the 600 balance.
          totalCredits += sale.Balance;
          // The history entry shows the sale's Balance rather than its TotalAmount.
          var saleRepresentation = new MinimalBusinessTransaction(sale.ID, sale.TypeName, sale.Party.Name,
                                                                                          sale.Balance, sale.Created);
          TransactionHistory.Insert(0, saleRepresentation);
          if(!TransactionHistory.Contains(saleRepresentation)) TransactionHistory.Insert(0, saleRepresentation);
          Queue.Remove(saleRepresentation);
          NotifyTransactionAdded(sale);
        }
        // The caller receives the outcome of marking the sale, not the receipt's outcome.
        return feedback2;
      }
      return feedback;
    }
    return new(false, "Transaction is not of the expected type");
  }

  /// <summary>
  /// Deletes a transaction and, if it belongs to the current session, reverses what
  /// AddTransactionAsync recorded for it. Inventory transactions must still be pending, and
  /// monetary ones need the Super role.
  /// </summary>
  public override async Task<FensatixResponse> RemoveTransactionAsync(BusinessTransaction tx) {
    if (tx is InventoryTransaction invTransaction) {
      // Processed inventory transactions are refused before any repository call.
      if(!invTransaction.IsPending) return new(false, "Transaction Has Been Processed");
      // A sale whose customer has a co-payer cannot be removed.
      if(invTransaction is Sale sl && sl.Customer.Copayer is not null)  return new(false, "Cannot delete a co-paid transaction");
      // A new representation built from the transaction's fields is used to find its entries in
      // the lists.
      var transactionRepresentation = new MinimalBusinessTransaction(invTransaction.ID, invTransaction.TypeName,
                                                                    invTransaction.Party.Name,
                                                                    invTransaction.TotalAmount, invTransaction.Created);
      FensatixResponse? feedback = await DeleteTransactionAsync(invTransaction);
      if (feedback is not null && feedback.Status) {
        // Transactions from another session are deleted in storage only; this session's lists and
        // totals are left alone.
        if (invTransaction.sessionID == ActivitySession.CurrentSession.ID) {
          TransactionHistory.Remove(transactionRepresentation);
          if (invTransaction is IPayableTransaction && PendingTransactions.Contains(transactionRepresentation)){
            PendingTransactions.Remove(transactionRepresentation);
            Queue.Remove(transactionRepresentation);
          } 

          // Reverses the same totals that AddTransactionAsync raises, for the same three types.
          switch (invTransaction) {
            case Sale sale: {
              totalSales -= sale.TotalAmount;
            }
            break;
            case ReturnsIn returnsIn: {
              totalReturns -= returnsIn.TotalAmount;
            }
            break;
            case Purchase purchase: {
              totalPurchases -= purchase.TotalAmount;
            }
            break;
          }
          NotifyTransactionRemoved(invTransaction);
        }
        return feedback;
      }
      return FensatixResponse.Failure;
    }
    if (tx is MonetaryTransaction monetaryTransaction) {
      // Removing a monetary transaction needs a thread principal in the "Super" role; without one,
      // nothing is deleted.
      if (System.Threading.Thread.CurrentPrincipal is null || !System.Threading.Thread.CurrentPrincipal.IsInRole("Super")) 
        return new(false, "You are not Allowed to do This!");
      FensatixResponse ?feedback = await DeleteTransactionAsync(monetaryTransaction);
      if (feedback is not null && feedback.Status) {
        if (monetaryTransaction.sessionID == ActivitySession.CurrentSession.ID) {
          var txRepresentation = new MinimalBusinessTransaction(monetaryTransaction.ID, monetaryTransaction.TypeName,
                                                                    monetaryTransaction.Party.Name,
                                                                    monetaryTransaction.TotalAmount, monetaryTransaction.Created);
          TransactionHistory.Remove(txRepresentation);
          // Each case undoes its counterpart in AddTransactionAsync, subtracting the amount from
          // the total it was added to.
          switch (monetaryTransaction) {
            case Receipt receipt: {
              if(receipt.Account.AccountType == CashAccountType.CashAtHand) totalCashReceipts -= receipt.TotalAmount;
              else if(receipt.Account.AccountType == CashAccountType.CashAtBank) totalBankReceipts -= receipt.TotalAmount; 
              // Deleting a payment that had settled a sale puts the sale back on the pending list
              // and the queue. The entry is looked up in TransactionHistory, since it was removed
              // from the pending list when the payment was added.
              if(receipt.AssociatedSale is not null && !receipt.AssociatedSale.IsPending){
                var sale = TransactionHistory.Where(x => x.TypeName == nameof(Sale) && x.ID == receipt.AssociatedSale.ID).FirstOrDefault();
                if(sale is not null) {
                  PendingTransactions.Add(sale);
                  Queue.Add(sale);
                }
              }
            }
            break;
            case CustomerPayment customerPayment: {   
              if(customerPayment.Account.AccountType == CashAccountType.CashAtHand) cashRefunds -= customerPayment.TotalAmount;
              else if(customerPayment.Account.AccountType == CashAccountType.CashAtBank) bankRefunds -= customerPayment.TotalAmount;
              if(customerPayment.AssociatedReturnsIn is not null && !customerPayment.AssociatedReturnsIn.IsPending){
                // Matched by the literal "Returns In", as in AddTransactionAsync.
                var returnsIn = TransactionHistory.Where(x => x.TypeName == "Returns In" && x.ID == customerPayment.AssociatedReturnsIn.ID).FirstOrDefault();
                if(returnsIn is not null) {
                  PendingTransactions.Add(returnsIn);
                  Queue.Add(returnsIn);
                }
              }
            }
            break;
            case SupplierPayment supplierPayment: {   
              if(supplierPayment.Account.AccountType == CashAccountType.CashAtHand) cashPurchases -= supplierPayment.TotalAmount;
              else if(supplierPayment.Account.AccountType == CashAccountType.CashAtBank) bankPurchases -= supplierPayment.TotalAmount;
              if(supplierPayment.Purchase is not null && !supplierPayment.Purchase.IsPending){
                // A purchase settled by the deleted payment becomes pending again, if it is still
                // in the history.
                var purchase = TransactionHistory.Where(x => x.TypeName == nameof(Purchase) && x.ID == supplierPayment.Purchase.ID).FirstOrDefault();
                if(purchase is not null) {
                  PendingTransactions.Add(purchase);
                  Queue.Add(purchase);
                }
              }
            }
            break;
            case ExpensePayment expensePayment: {   
              // Expense payments only have their totals reversed, with no linked transaction to
              // restore.
              if(expensePayment.Account.AccountType == CashAccountType.CashAtHand)  cashExpenses -= expensePayment.TotalAmount;
              else if(expensePayment.Account.AccountType == CashAccountType.CashAtBank)  bankExpenses -= expensePayment.TotalAmount;
            }
            break;
            case CashTransfer cashTransfer: { 
              // The inverse of the transfer case in AddTransactionAsync: the source total falls
              // and the destination total rises by the amount.
              if(cashTransfer.Account.AccountType == CashAccountType.CashAtHand) totalCashTransfers -= cashTransfer.TotalAmount; 
              else if (cashTransfer.Account.AccountType == CashAccountType.CashAtBank) totalBankTransfers -= cashTransfer.TotalAmount; 
              if(cashTransfer.ToAccount.AccountType == CashAccountType.CashAtHand) totalCashTransfers += cashTransfer.TotalAmount; 
              else if (cashTransfer.ToAccount.AccountType == CashAccountType.CashAtBank) totalBankTransfers += cashTransfer.TotalAmount; 
            }
            break;
          }
          NotifyTransactionRemoved(monetaryTransaction);
        }
        return feedback;
      }
      return FensatixResponse.Failure;
    }
    return new(false, "Transaction is not of the expected type");
  }

  /// <summary>
  /// Replaces a stored inventory transaction with a new version and swaps its entries in the
  /// history and pending lists. Totals are adjusted by the difference when both versions have the
  /// same type and the original belongs to the current session.
  /// </summary>
  public override async Task<FensatixResponse> AlterTransactionAsync(BusinessTransaction originalTx, BusinessTransaction newTx) {
    if (originalTx is InventoryTransaction originalTransaction && newTx is InventoryTransaction newTransaction) {
      // Only a thread principal is required; no role is checked.
      if (System.Threading.Thread.CurrentPrincipal is null) return new(false, "Authorization Failed");
      var originalTransactionRepresentation = new MinimalBusinessTransaction(originalTransaction.ID, originalTransaction.TypeName,
                                                                    originalTransaction.Party.Name,
                                                                    originalTransaction.TotalAmount, originalTransaction.Created);
      var newTransactionrepresentation = new MinimalBusinessTransaction(newTransaction.ID, newTransaction.TypeName,
                                                                    newTransaction.Party.Name,
                                                                    newTransaction.TotalAmount, newTransaction.Created);
      // The update runs before the history is searched, so a successful update is stored even when
      // no history entry matches.
      FensatixResponse? feedback = await UpdateTransactionAsync(newTransaction);
      int index1 = TransactionHistory.IndexOf(originalTransactionRepresentation);
      // The list swap needs both a successful update and the original's entry in the history; the
      // new entry takes the old one's index.
      if (feedback is not null && feedback.Status && index1 > -1) {
        TransactionHistory.Remove(originalTransactionRepresentation);
        TransactionHistory.Insert(index1, newTransactionrepresentation);
        // The pending entry is swapped in place only when both versions are payable and the
        // original was pending and listed.
        if(originalTransaction.IsPending && originalTransaction is IPayableTransaction && newTransaction is IPayableTransaction 
        && PendingTransactions.Contains(originalTransactionRepresentation)){
          int index2 = PendingTransactions.IndexOf(originalTransactionRepresentation);
          PendingTransactions.Remove(originalTransactionRepresentation);
          PendingTransactions.Insert(index2, newTransactionrepresentation);
        }
        // For example, raising a sale from 500 to 650 takes 500 off totalSales and adds 650, a net
        // gain of 150; pairs of differing types change no totals.
        if (originalTransaction.sessionID == ActivitySession.CurrentSession.ID) {
          switch (originalTransaction) {
            case Sale originalSale when newTransaction is Sale newSale: {
              totalSales -= originalSale.TotalAmount;
              totalSales += newSale.TotalAmount;
            }
            break;
            case ReturnsIn originalReturnsIn when newTransaction is ReturnsIn newReturnsIn: {
              totalReturns -= originalReturnsIn.TotalAmount;
              totalReturns += newReturnsIn.TotalAmount;
            }
            break;
            case Purchase originalPurchase when newTransaction is Purchase newPurchase: {
              totalPurchases -= originalPurchase.TotalAmount;
              totalPurchases += newPurchase.TotalAmount;
            }
            break;
          }
        }
        NotifyTransactionAltered(originalTransaction, newTransaction);
        return feedback;
      }
      // A successful update whose original is not in the history still reports success, with the
      // lists and totals left unchanged.
      if (feedback is not null && feedback.Status) return feedback;
      return FensatixResponse.Failure;
    }
    return new(false, "Transaction is not of the expected type");
  }
}
