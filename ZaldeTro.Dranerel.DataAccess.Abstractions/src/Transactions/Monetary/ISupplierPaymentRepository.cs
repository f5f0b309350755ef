using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Transactions.Monetary;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary
{
	public interface ISupplierPaymentRepository : IRepository<SupplierPaymentDto>, IGetMany<SupplierPaymentDto>
	{
		/// <summary>Saves a payment against a purchase and stores the purchase's new paid total and status.</summary>
		Task<FensatixResponse> SaveAsync(SupplierPaymentDto payment, decimal invoiceAmountPaid, int invoiceStatus, int companyId);
	}
}
