using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary
{
	public interface IReceiptRepository : IRepository<ReceiptDto>, IGetMany<ReceiptDto>
	{
		/// <summary>Saves a receipt against an invoice and stores the invoice's new paid total and status.</summary>
		Task<FensatixResponse> SaveAsync(ReceiptDto receipt, decimal invoiceAmountPaid, int invoiceStatus, int companyId);
	}
}
