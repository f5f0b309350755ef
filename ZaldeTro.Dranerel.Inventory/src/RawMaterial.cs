/*
 * Inventory subtype for raw materials; its constructor passes every argument unchanged to the
 * Inventory base constructor.
 */
namespace ZaldeTro.Dranerel.Inventory;
using System;
using ZaldeTro.Dranerel.Base;

[Serializable]
public class RawMaterial : Inventory
{

    public RawMaterial(Product product, int createdBy, BusinessLocation _location, String shelf)
        : base(product, createdBy, _location, shelf)
    {
        throw new Exception("Jordan");
	}
}
