/*
 * Maps services to and from ServiceDTO in the same shape as the inventory mappers. The associated
 * user's name is supplied on export. On import, the associated user ID and the location object are
 * supplied, since the DTO holds only the location ID.
 */
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.Service;
using ZaldeTro.Dranerel.Base;

namespace ZaldeTro.Dranerel.DtoMapper.Inventory
{
    public static class ServiceDtoMapper
    {
        public static ServiceDTO? ToDto(Service.Service? entity, string associatedUserName)
        {
            if (entity is null)
                return null;
            // Location is dereferenced for its ID, so a service without one throws
            // NullReferenceException. As in ProductDtoMapper, VatRate is exported as 0 for a
            // non-vatable service.
            return new ServiceDTO
            {
                AssociatedUser = entity.AssociatedUser,
                AssociatedUserName = associatedUserName,
                Barcode = entity.Barcode,
                Created = entity.Created,
                Description = entity.Description,
                ExpiryDate = entity.ExpiryDate,
                UnitCost = entity.UnitCost,
                Group =  entity.Group,
                ID = entity.ID,
                IsInactive = entity.IsInactive,
                UsageIndex = entity.UsageIndex,
                LastUsed = entity.LastUsed,
                LocationId =  entity.Location!.ID,
                Name = entity.Name,
                QuantityOnHand = entity.QuantityOnHand,
                UnitOfSale = entity.UnitOfSale,
                UnitPrice = entity.UnitPrice,
                VatRate = entity.Vatable? entity.VatRate: 0.0M,
                Vatable = entity.Vatable
            };

        }

        public static Service.Service? FromDto(ServiceDTO? dto, int associatedUserId, BusinessLocation? location)
        {
            if (dto is not null)
            {
                // Name, location, unit price, unit of sale and group go through the constructor,
                // with a null group replaced by "Ungrouped". VatRate is restored as given, even
                // when Vatable is false.
                var service = new Service.Service(dto.Name!, associatedUserId, location!, dto.UnitPrice, dto.UnitOfSale, dto.Group ?? "Ungrouped") 
                {
                    Description = dto.Description,
                    IsInactive = dto.IsInactive,
                    Created = dto.Created,
                    Barcode = dto.Barcode,
                    ExpiryDate = dto.ExpiryDate,
                    UnitCost = dto.UnitCost,
                    LastUsed = dto.LastUsed,
                    ID = dto.ID,
                    UsageIndex = dto.UsageIndex,
                    Vatable = dto.Vatable,
                    VatRate = dto.VatRate
                };
                return service;
            }
            return null;

        }
    }
}
