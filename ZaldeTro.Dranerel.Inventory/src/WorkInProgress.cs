/*
 * Inventory subtype for work in progress; its constructor passes product, creator, location and
 * shelf unchanged to the Inventory base.
 */
namespace ZaldeTro.Dranerel.Inventory;
using System;
using ZaldeTro.Dranerel.Base;

[Serializable]
public class WorkInProgress : Inventory
{

    public WorkInProgress(Product product, int createdBy, BusinessLocation _location, String shelf)
        : base(product, createdBy, _location, shelf)
    {
        throw new Exception("Jordan");
	}
}
