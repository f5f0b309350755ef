using System;
using System.ComponentModel;

namespace ZaldeTro.Dranerel.Base
{
    /// <summary>
    /// This interface basically captures the properties of every entity that stores data.
    /// </summary>
    public interface IBusinessObject : INotifyPropertyChanged
    {
        /// <summary>
        /// In database terms, this is the mandatory primary key that has no significance in reality. Its used solely for database under-the-hood joins and operations
        /// </summary>
        int ID { get; set; }

        System.DateTime Created { get; set; }

        /// <summary>
        /// Get-only in the contract; Person fills it from its constructor's createdby argument.
        /// </summary>
        int AssociatedUser { get; }

        LocalId LocalId { get; set; }
    }
}
