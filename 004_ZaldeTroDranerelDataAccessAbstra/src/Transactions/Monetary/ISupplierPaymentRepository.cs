using ZaldeTro.Dranerel.dto.Transactions.Monetary;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary
{
	public interface ISupplierPaymentRepository : IRepository<SupplierPaymentDto>, IGetMany<SupplierPaymentDto>
	{
	}
}
