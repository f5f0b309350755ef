/*
 * Converts activity sessions to and from their DTO. On the way out, the host user and location
 * become IDs. On the way back, fully built user and location objects come from the caller.
 */
using System;
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Base;

namespace ZaldeTro.Dranerel.DtoMapper.Base
{
    public class ActivitySessionDtoMapper
    {
        public static ActivitySessionDTO? ToDto(ActivitySession? entity, string associatedUserName)
        {
            // A null session maps to null. Otherwise HostUser and Location are dereferenced, so a
            // session lacking either throws NullReferenceException.
            if (entity is null)
                return null;
            return new ActivitySessionDTO
            {
                ID = entity.ID,
                HostUserId = entity.HostUser!.ID,
                LocationId = entity.Location!.ID,
                HostDevice = entity.HostDevice,
                StartTime = entity.StartTime,
                EndTime = entity.EndTime,
                Status = (int)entity.Status,
            };

        }
        public static ActivitySession? FromDto(ActivitySessionDTO? dto, IApplicationUser user, IBusinessLocation? location)
        {
            if (dto is not null)
            {
                // Status travels as the enum's integer and is cast back. C# enum casts do not
                // validate, so an undefined number such as 99 still yields a SessionStatus value.
                // A null HostDevice becomes an empty string.
                var session = new ActivitySession(user, location!)
                {
                    ID = dto.ID,
                    HostDevice = dto.HostDevice?? String.Empty,
                    StartTime = dto.StartTime,
                    EndTime = dto.EndTime,
                    Status = (SessionStatus)dto.Status,
                };
                return session;
            }
            return null;

        }
    }
}
