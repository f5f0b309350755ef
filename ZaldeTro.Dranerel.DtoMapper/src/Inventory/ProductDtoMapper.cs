/*
 * Converts products between the domain type and ProductDTO. The associated user's name is supplied
 * on export and the associated user ID on import.
 */
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.Inventory;

namespace ZaldeTro.Dranerel.DtoMapper.Inventory
{
    public static class ProductDtoMapper
    {
        public static ProductDTO? ToDto(Product? entity, string associatedUserName)
        {
            if (entity is null)
                return null;
            // VatRate is exported as 0 when Vatable is false: a non-vatable product holding 7.5
            // yields 0.0 in the DTO, while Vatable itself is copied as is.
            return new ProductDTO()
            {
                AssociatedUser = entity.AssociatedUser,
                AssociatedUserName = associatedUserName,
                Barcode = entity.Barcode,
                DefaultMarkUpPercent = entity.DefaultMarkUpPercent,
                EmergencyOrderLevel = entity.EmergencyOrderLevel,
                Group = entity.Group,
                ID = entity.ID,
                Created = entity.Created,
                Name = entity.Name,
                IsInactive = entity.IsInactive,
                OpeningBalance = entity.OpeningBalance,
                OptimumQuantity = entity.OptimumQuantity,
                OrderLevel = entity.OrderLevel,
                Vatable = entity.Vatable,
                VatRate = entity.Vatable? entity.VatRate: 0.0M
            };
        }

        public static Product? FromDto(ProductDTO? dto, int associatedUserId)
        {
            // Group and a literal 0 go to the constructor, and Group is then set again in the
            // initializer. VatRate is copied back unchanged, so a DTO produced by ToDto restores a
            // non-vatable product with rate 0.
            if (dto is not null)
                return new Product(dto.Name!, associatedUserId, dto.Group, 0)
                {
                    OrderLevel = dto.OrderLevel,
                    OptimumQuantity = dto.OptimumQuantity,
                    EmergencyOrderLevel = dto.EmergencyOrderLevel,
                    IsInactive = dto.IsInactive,
                    Created = dto.Created,
                    DefaultMarkUpPercent = dto.DefaultMarkUpPercent,
                    Barcode = dto.Barcode,
                    ID = dto.ID,
                    Group = dto.Group,
                    Vatable = dto.Vatable,
                    VatRate = dto.VatRate
                };
            return null;
        }
    }
}
