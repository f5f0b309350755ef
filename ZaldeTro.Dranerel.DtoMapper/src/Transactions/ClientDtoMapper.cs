/*
 * Maps Client entities to ClientDTO objects and back, and a null input gives null either way. The
 * copayer is flattened to its ID and name in the DTO. FromDto does not look it up from that ID, so
 * the caller must pass in the Copayer object. The associated user id and user name also come from
 * the caller.
 */
using System;
using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.Transactions;

namespace ZaldeTro.Dranerel.DtoMapper.Transactions;

public static class ClientDtoMapper
{
    public static ClientDTO? ToDto(Client? entity, string? associatedUserName)
    {
        if (entity == null)
        {
            return null;
        }

        return new ClientDTO
        {
            ID = entity.ID,
            FirstName = entity.FirstName,
            OtherNames = entity.OtherNames,
            IsInactive = entity.IsInactive,
            AccountNumber = entity.AccountNumber,
            OpeningBalance = entity.OpeningBalance,
            CurrentBalance = entity.CurrentBalance,
            Address = entity.Address,
            AssociatedUser = entity.AssociatedUser,
            City = entity.City,
            CopayerId = entity.Copayer?.ID ?? 0,
            CopayerName = entity.Copayer?.Name,
            Country = entity.Country,
            Created = entity.Created,
            CreditLimit = entity.CreditLimit,
            AssociatedUserName = associatedUserName,
            Email = entity.Email,
            LastVisit = DateTime.Now,
            Phone = entity.Phone
        };
    }
    
    /// <summary>
    /// copayer defaults to null, so a caller that leaves it out gets a client with no copayer,
    /// whatever CopayerId the DTO carries.
    /// </summary>
    public static Client? FromDto(ClientDTO? dto, int associatedUserId, Copayer? copayer = null)
    {
        if (dto != null)
        {
            var account = new Client(dto.FirstName, associatedUserId, dto.OtherNames)
            {
                AccountNumber = dto.AccountNumber,
                Copayer = copayer,
                CreditLimit = dto.CreditLimit,
                Email = dto.Email,
                Address = dto.Address,
                Phone = dto.Phone,
                Country = dto.Country,
                City = dto.City,
                OpeningBalance = dto.OpeningBalance
            };
            account.IsInactive = dto.IsInactive;
            account.Created = dto.Created;
            account.ID = dto.ID;
            // CurrentBalance is set after construction, so it replaces any balance the constructor
            // set.
            account.CurrentBalance = dto.CurrentBalance;
            return account;
        }

        return null;
    }
}
