/*
 * VAT contract: an on/off flag, a rate, and the VAT computed on a base amount.
 */
namespace ZaldeTro.Dranerel.Base
{
    public interface IVatable
    {
        bool Vatable { get; set; }
        decimal VatRate { get; set; }
        decimal GetVatAmount(decimal baseAmount);
    }
}
