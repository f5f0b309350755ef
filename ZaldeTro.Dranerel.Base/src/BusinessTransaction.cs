/*
 * Abstract base for transactions: adds a date, total amount, location and type info with change
 * notification, and leaves Party, TypeName, IsPending and TransactionStatus to subclasses.
 */
using System.Runtime.CompilerServices;

namespace ZaldeTro.Dranerel.Base;

public abstract class BusinessTransaction : BusinessObject, IBusinessTransaction, IComparable<BusinessTransaction>
{

    /// <summary>
    /// Defaults to today's date at midnight local time, while Created holds the full creation time.
    /// </summary>
    protected DateTime transactionDate = DateTime.Today;
	public abstract INamedBusinessObject Party { get; }
	public DateTime TransactionDate { get => transactionDate; set => SetProperty(value, ref transactionDate); }

	protected decimal totalAmount;

	/// <summary>
	///  Do not confuse this with the FinancialTransaction.totalAmount. 
	/// </summary>
	/// <remarks>
	///  Do not confuse this with the FinancialTransaction.totalAmount. 
	/// </remarks>
	public virtual decimal TotalAmount
	{
		get => totalAmount;
		set => SetProperty(value, ref totalAmount);
	}

	public abstract string TypeName {  get; }
	protected IBusinessLocation location;
	/// <summary>
	/// A plain public field, so changing it raises no PropertyChanged.
	/// </summary>
	public int sessionID;

	public virtual IBusinessLocation Location
	{
		get => location;
		set => SetProperty(value, ref location);
	}

    protected TransactionTypeInfo typeInfo;
    public TransactionTypeInfo TypeInfo
    {
        get => typeInfo;
        set => SetProperty(value, ref typeInfo);
    }

    public abstract bool IsPending { get; }
    public abstract string TransactionStatus { get; }
    protected BusinessTransaction()
	{
	}

    public int CompareTo(BusinessTransaction other)
    {
        // Orders by creation time; a null argument sorts before any transaction.
        if (other == null) return 1;
        return created.CompareTo(other.created);
    }
}
