/*
 * A light record of a transaction for lists and totals, such as those
 * ActivitySession.AddTransaction builds from TypeName, AccountType, Pending and Balance.
 */
using System;
using System.Collections.Generic;

namespace ZaldeTro.Dranerel.Base;
public class MinimalBusinessTransaction : IEquatable<MinimalBusinessTransaction>
{
    public MinimalBusinessTransaction(int id, string typeName, string partyName, decimal totalAmount, DateTime created)
    {
        ID = id;
        TypeName = typeName;
        PartyName = partyName;
        TotalAmount = totalAmount;
        // Balance starts equal to TotalAmount, so AddCreditSale counts a fresh record wholly as
        // credit and adds zero to sales until Balance is lowered.
        Balance = totalAmount;
        Created = created;
        Pending = false;
        IsMonetary = false;
        // With "N/A", AddTransaction adds nothing to cash or bank totals until AccountType is set
        // to "Cash" or "Bank".
        AccountType = "N/A";
        AccountName = "N/A";
    }

    public int ID { get; set; }
    public string TypeName { get; set; }
    public string PartyName { get; set; }
    public decimal TotalAmount { get; set; }
    public decimal Balance { get; set; }
    public DateTime Created { get; set; }
    public bool Pending { get; set; }
    public bool IsMonetary { get; set; }
    public string AccountType { get; set; }
    public string AccountName { get; set; }

    /// <summary>
    /// Identity is ID plus TypeName, so a sale and a receipt sharing an ID are not equal.
    /// </summary>
    public bool Equals(MinimalBusinessTransaction other) =>
        other != null && ID == other.ID && TypeName == other.TypeName;

    public override int GetHashCode() => HashCode.Combine(ID, TypeName);
    public override bool Equals(object obj) => Equals(obj as MinimalBusinessTransaction);

    public static bool operator ==(MinimalBusinessTransaction left, MinimalBusinessTransaction right) =>
        EqualityComparer<MinimalBusinessTransaction>.Default.Equals(left, right);

    public static bool operator !=(MinimalBusinessTransaction left, MinimalBusinessTransaction right) => !(left == right);

    public override string ToString() => $"{TypeName} #{ID} - {PartyName} - {TotalAmount:C} - {Created:d}";
}
