/*
 * Inventory subtype for finished goods; its constructor hands product, creator, location and shelf
 * unchanged to the Inventory base constructor.
 */
namespace ZaldeTro.Dranerel.Inventory;
using System;
using ZaldeTro.Dranerel.Base;

[Serializable]
public class FinishedProduct : Inventory
{

    public FinishedProduct(Product product, int createdBy, BusinessLocation _location, String shelf)
        : base(product, createdBy, _location, shelf)
    {
        throw new Exception("Jordan");
    }
}
