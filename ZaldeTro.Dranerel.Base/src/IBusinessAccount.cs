/*
 * A named account with an account number, an opening balance and a current balance.
 */
namespace ZaldeTro.Dranerel.Base
{
    public interface IBusinessAccount: INamedBusinessObject
    {
        string AccountNumber { get; set; }

        decimal OpeningBalance { get; set; }

        decimal CurrentBalance { get; set; }
    }
}
