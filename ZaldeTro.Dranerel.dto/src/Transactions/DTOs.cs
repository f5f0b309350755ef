/*
 * Defines the party and account records that transactions refer to: cash accounts, clients,
 * copayers with the items they cover, expenses and suppliers. Each carries an id, the creating
 * user's id and name, a creation time defaulting to construction time, an inactive flag, and
 * opening and current balances. Their convenience constructors mostly set the name fields and the
 * creator and leave the rest at defaults. ClientDTO and CopaymentDto both point at a copayer
 * through CopayerId.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using ZaldeTro.Dranerel.dto.Base;

namespace ZaldeTro.Dranerel.dto.Transactions
{
    public class CashAccountDTO
    {
        public int ID { get; set; }
        public int AssociatedUser { get; set; }
        public string AssociatedUserName { get; set; } = "";
        public DateTime Created { get; set; } = DateTime.Now;
        public string Name { get; set; } = "";
        public string AccountNumber { get; set; } = "";
        public bool IsInactive { get; set; }
        public decimal OpeningBalance { get; set; }
        public decimal CurrentBalance { get; set; }
        public int AccountType { get; set; }
        /// <summary>
        /// This property is virtual and has no initializer, so the parameterless constructor leaves
        /// it null, while the four-argument constructor defaults it to an empty string.
        /// </summary>
        public virtual string Description { get; set; }

        public CashAccountDTO() { }

        public CashAccountDTO(string accountName, int createdBy, string acctNum = "", string desc = "")
        {
            Name = accountName;
            AccountNumber = acctNum;
            Description = desc;
            AssociatedUser = createdBy;
        }
    }

    public class ClientDTO
    {
        public ClientDTO()
        {
            FirstName = string.Empty;
            OtherNames = string.Empty;
            CreditLimit = -1M;
        }
        /// <summary>
        /// OtherNames may be left null here, unlike the parameterless constructor, which sets both
        /// name parts to empty strings. Name still copes, because concatenating null yields an
        /// empty piece.
        /// </summary>
        public ClientDTO(string _firstName, int createdBy, string otherNames = null)
        {
            FirstName = _firstName;
            OtherNames = otherNames;
            CreditLimit = -1M;
            this.AssociatedUser = createdBy;
        }

        public int ID { get; set; }
        public int AssociatedUser { get; set; }
        public string AssociatedUserName { get; set; } = "";
        /// <summary>
        /// Computed on each read from the two name parts and then trimmed. For example, FirstName
        /// "North" with OtherNames null gives "North " and then "North". Two empty parts give an
        /// empty string.
        /// </summary>
        public string Name => (FirstName + " " + OtherNames).Trim();

        public DateTime Created { get; set; } = DateTime.Now;

        public bool IsInactive { get; set; }

        public DateTime LastVisit { get; set; }


        public string FirstName { get; set; }


        public string OtherNames { get; set; }

        /// <summary>
        /// Nullable, so a client without a copayer carries null rather than 0. CopayerName is a
        /// separate stored value and is not looked up from this id.
        /// </summary>
        public int? CopayerId { get; set; }
        public string CopayerName { get; set; }

        /// <summary>
        /// Both constructors start this at -1 instead of the decimal default of 0, so readers see
        /// -1 until it is assigned.
        /// </summary>
        public decimal CreditLimit { get; set; }

        public string Email { get; set; }

        public string Address { get; set; }

        public string Phone { get; set; }

        public string Country { get; set; }

        public string City { get; set; }
        public decimal CurrentBalance { get; set; }
        public decimal OpeningBalance { get; set; }
        public string AccountNumber { get; set; } = "";
    }


    public class CopayerDTO
    {
        public int ID { get; set; }
        public int AssociatedUser { get; set; }
        public string AssociatedUserName { get; set; } = "";
        public DateTime Created { get; set; } = DateTime.Now;
        public string Name { get; set; } = "";

        public bool IsInactive { get; set; }
        public decimal CurrentBalance { get; set; }

        public string Email { get; set; }

        public string Contact { get; set; }

        public string Address { get; set; }

        public string Phone { get; set; }
        public decimal OpeningBalance { get; set; }
        /// <summary>
        /// Starts as an empty list, so coverage entries can be added without a null check.
        /// </summary>
        public List<CopaymentDto> ItemsCovered { get; set; } = new List<CopaymentDto>();

        public CopayerDTO() { }

        /// <summary>
        /// Sets the balance directly from currentBalance; OpeningBalance stays 0.
        /// </summary>
        public CopayerDTO(string fullName, decimal currentBalance, int createdBy)
        {
            this.Name = fullName;
            this.AssociatedUser = createdBy;
            this.CurrentBalance = currentBalance;
        }
    }

    public class CopaymentDto
    {
        public int ID { get; set; }
        public int CompanyId { get; set; }
        public int CopayerId { get; set; }
        public CopaymentItemType ItemType { get; set; }
        public int ItemId { get; set; }
        /// <summary>
        /// System.Text.Json skips Item, so only ItemType and ItemId cross a serialization boundary.
        /// The two-argument constructor sets Item and PercentageCovered but not ItemId or ItemType,
        /// which keep their defaults until assigned.
        /// </summary>
        [JsonIgnore]
        public object Item { get; set; }
        public decimal PercentageCovered { get; set; }
        public CopaymentDto() { }
        public CopaymentDto(object item, decimal percentCoverage)
        {
            Item = item;
            PercentageCovered = percentCoverage;
        }
    }


    public class ExpenseDTO
    {

        public int ID { get; set; }
        public int AssociatedUser { get; set; }
        public string AssociatedUserName { get; set; } = "";
        public DateTime Created { get; set; } = DateTime.Now;
        public string Name { get; set; } = string.Empty;

        public bool IsInactive { get; set; }

        public string AccountNumber { get; set; }


        public string Description { get; set; }

        public decimal OpeningBalance { get; set; }
        public decimal CurrentBalance { get; set; }
        public int AccountType { get; set; }

        public ExpenseDTO() { }
        public ExpenseDTO(string name, int createdBy)
        {
            Name = name;
            AssociatedUser = createdBy;
        }
    }
    public class SupplierDTO
    {

        public int ID { get; set; }
        public int AssociatedUser { get; set; }
        public string AssociatedUserName { get; set; } = "";
        public DateTime Created { get; set; } = DateTime.Now;
        /// <summary>
        /// Built the same way as ClientDTO.Name. Here FirstName defaults to empty but OtherNames
        /// may be null, which concatenation treats as empty.
        /// </summary>
        public string Name => (FirstName + " " + OtherNames).Trim();

        public bool IsInactive { get; set; }

        public string AccountNumber { get; set; } = "";


        public string FirstName { get; set; } = "";


        public string OtherNames { get; set; }

        public string Email { get; set; }

        public string Address { get; set; }

        public string Phone { get; set; }

        public string Country { get; set; }

        public string City { get; set; }
        public decimal OpeningBalance { get; set; }
        public decimal CurrentBalance { get; set; }

        public SupplierDTO() { }
        public SupplierDTO(string firstName, int createdBy, string otherNames = null)
        {
            this.FirstName = firstName;
            this.AssociatedUser = createdBy;
            this.OtherNames = otherNames;
        }
    }
}
