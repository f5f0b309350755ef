/*
 * Maps inventory records to and from InventoryDTO; each record is a stock entry tying a product to
 * a location with quantities, prices and dates. ToDto flattens the location and product into IDs
 * plus the location name, and takes the associated user's display name from the caller. FromDto
 * needs the caller to supply the product, the location and the associated user ID, since the DTO
 * carries only their IDs.
 */
using System;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.Base;

namespace ZaldeTro.Dranerel.DtoMapper.Inventory
{
    public static class InventoryDtoMapper
    {
        public static InventoryDTO? ToDto(Dranerel.Inventory.Inventory? entity, string associatedUserName)
        {
            if (entity is null)
                return null;
            // Location and Product are dereferenced, so an inventory without either throws
            // NullReferenceException. A null Shelf becomes an empty string. Type records the
            // runtime class via GetType().ToString(), so a subclass reports its own full name
            // rather than the base type's.
            return new InventoryDTO
            {
                AssociatedUser = entity.AssociatedUser,
                AssociatedUserName = associatedUserName,
                Barcode = entity.Barcode,
                BatchNo = entity.BatchNo,
                Created = entity.Created,
                LastUsed = entity.LastUsed,
                Description = entity.Description,
                ExpiryDate = entity.ExpiryDate,
                Group = entity.Group,
                ID = entity.ID,
                IsInactive = entity.IsInactive,
                LocationId = entity.Location!.ID,
                LocationName = entity.Location.Name,
                ManufacturingDate = entity.ManufacturingDate,
                MarkUp = entity.MarkUp,
                Name = entity.Name,
                ProductId = entity.Product.ID,
                QuantityOnHand = entity.QuantityOnHand,
                Shelf = entity.Shelf == null ? string.Empty : entity.Shelf,
                Type = entity.GetType().ToString(),
                UnitCost = entity.UnitCost,
                UnitOfSale = entity.UnitOfSale,
                UnitPrice = entity.UnitPrice,
                UsageIndex = entity.UsageIndex,
                WholesalePrice = entity.WholesalePrice,
                OpeningBalance = entity.OpeningBalance,
                Vatable = entity.Vatable,
                VatRate = entity.VatRate

        };
        }

        public static Dranerel.Inventory.Inventory? FromDto(InventoryDTO? dto, int associatedUserId, Product? product, BusinessLocation? location)
        {
            if (dto is not null)
            {
                // Product, location, associated user ID and shelf go through the constructor, and
                // the null-forgiving operators perform no check, so nulls reach it as they are.
                // Name, Barcode, Description, Group and IsInactive are not assigned from the DTO
                // here; they keep whatever the constructor sets.
                return new Dranerel.Inventory.Inventory(product!, associatedUserId, location!, dto.Shelf!)
                {
                    BatchNo = dto.BatchNo,
                    Created = dto.Created,
                    LastUsed = dto.LastUsed,
                    ManufacturingDate = dto.ManufacturingDate,
                    ExpiryDate = dto.ExpiryDate,
                    UnitCost = dto.UnitCost,
                    MarkUp = dto.MarkUp,
                    UnitPrice = dto.UnitPrice,
                    QuantityOnHand = dto.QuantityOnHand,
                    UnitOfSale = dto.UnitOfSale,
                    WholesalePrice = dto.WholesalePrice,
                    ID = dto.ID,
                    UsageIndex = dto.UsageIndex,
                    OpeningBalance = dto.OpeningBalance,
                    Vatable = dto.Vatable,
                    VatRate = dto.VatRate
                };
            }
            return null;
        }
    }
}
