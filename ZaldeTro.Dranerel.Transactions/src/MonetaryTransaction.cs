/*
 * Base for transactions carrying a money amount, a linked cash account and an explanation;
 * TotalAmount overrides the inherited member and keeps its value in the protected _total field.
 */
using ZaldeTro.Dranerel.Base;
namespace ZaldeTro.Dranerel.Transactions
{
    public abstract class MonetaryTransaction : BusinessTransaction
    {
        protected decimal _total;
        private string _explanation;
        protected ICashAccount _account;
        public ICashAccount Account { get => _account; set => SetProperty(value, ref _account); }
        public override decimal TotalAmount { get => _total; set => SetProperty(value, ref _total); }

        public string Explanation { get => _explanation; set => SetProperty(value,ref _explanation); }
        protected MonetaryTransaction() { }
    }
}
