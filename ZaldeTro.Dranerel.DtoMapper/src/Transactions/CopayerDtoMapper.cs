/*
 * Maps Copayer entities to CopayerDTO objects and back, along with the list of items each copayer
 * covers. On the way out, each coverage becomes a CopaymentDto holding the item's kind, its ID and
 * the percentage covered. On the way back, the caller's resolver functions turn each item ID into
 * a Product or Service. Any coverage whose kind is unknown, or whose ID resolves to null, is
 * dropped.
 */
using System;
using System.Linq;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.Inventory;
using ZaldeTro.Dranerel.Service;
using ZaldeTro.Dranerel.Transactions;

namespace ZaldeTro.Dranerel.DtoMapper.Transactions;

public static class CopayerDtoMapper
{
    public static CopayerDTO? ToDto(Copayer? entity, string? associatedUserName)
    {
        if (entity == null)
        {
            return null;
        }

        return new CopayerDTO
        {
            Address = entity.Address,
            AssociatedUser = entity.AssociatedUser,
            AssociatedUserName = associatedUserName,
            Contact = entity.Contact,
            Email = entity.Email,
            Phone = entity.Phone,
            OpeningBalance = entity.OpeningBalance,
            Created = entity.Created,
            CurrentBalance = entity.CurrentBalance,
            ID = entity.ID,
            IsInactive = entity.IsInactive,
            Name = entity.Name,
            ItemsCovered = entity.ItemsCovered.Select(coverage => ToDto(entity.ID, coverage)).ToList()
        };
    }
    
    public static Copayer? FromDto(CopayerDTO? dto, int associatedUserId)
    {
        // Both resolvers always return null, so this overload builds the copayer with an empty
        // ItemsCovered list.
        return FromDto(dto, associatedUserId, _ => null, _ => null);
    }

    public static Copayer? FromDto(CopayerDTO? dto, int associatedUserId, Func<int, Product?> productResolver,
        Func<int, Service.Service?> serviceResolver)
    {
        if (dto == null)
        {
            return null;
        }

        // The constructor takes the DTO's CurrentBalance and the caller's user id, and the
        // remaining fields are set in the initializer.
        var copayer = new Copayer(dto.Name, dto.CurrentBalance, associatedUserId)
        {
            Contact = dto.Contact,
            Email = dto.Email,
            Phone = dto.Phone,
            OpeningBalance = dto.OpeningBalance,
            Address = dto.Address,
            IsInactive = dto.IsInactive,
            Created = dto.Created,
            ID = dto.ID
        };

        foreach (var coverage in dto.ItemsCovered)
        {
            // A coverage with ItemType Product and ItemId 12 calls productResolver(12). Any other
            // ItemType value gives null here.
            var item = coverage.ItemType switch
            {
                CopaymentItemType.Product => productResolver(coverage.ItemId) as IBusinessObject,
                CopaymentItemType.Service => serviceResolver(coverage.ItemId) as IBusinessObject,
                _ => null
            };

            // Skips a coverage whose item could not be resolved, so the rebuilt list can be
            // shorter than the DTO's.
            if (item != null)
            {
                copayer.ItemsCovered.Add(new Copayment(item, coverage.PercentageCovered));
            }
        }

        return copayer;
    }

    /// <summary>
    /// Records the kind of the covered item so that FromDto can pick the right resolver, then
    /// copies the item's ID and the percentage. An item that is neither a Product nor a Service
    /// throws ArgumentException, which names its runtime type.
    /// </summary>
    private static CopaymentDto ToDto(int copayerId, ICopayment coverage)
    {
        var itemType = coverage.Item switch
        {
            Product => CopaymentItemType.Product,
            Service.Service => CopaymentItemType.Service,
            _ => throw new ArgumentException(
                "Unsupported copayment item type " + coverage.Item.GetType().FullName + ".", nameof(coverage))
        };

        return new CopaymentDto
        {
            CopayerId = copayerId,
            ItemType = itemType,
            ItemId = coverage.Item.ID,
            PercentageCovered = coverage.PercentageCovered
        };
    }
}
