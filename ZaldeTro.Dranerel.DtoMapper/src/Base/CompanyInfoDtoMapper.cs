/*
 * Copies the six company identity fields between CompanyInfo and its DTO. A null input on either
 * side yields null.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.dto.Base;

namespace ZaldeTro.Dranerel.DtoMapper.Base
{
    public class CompanyInfoDtoMapper
    {
        public static CompanyInfoDTO? ToDto(CompanyInfo? entity)
        {
            if (entity is null)
                return null;
            return new CompanyInfoDTO
            {
                CompanyName = entity.CompanyName,
                CompanyAddress = entity.CompanyAddress,
                CompanyAffiliation = entity.CompanyAffiliation,
                CompanyLogo = entity.CompanyLogo,
                CompanyPhone = entity.CompanyPhone,
                ReceiptFooter = entity.ReceiptFooter
            };
        }

        public static CompanyInfo? FromDto(CompanyInfoDTO? dto)
        {
            if (dto is not null)
            {
                // The constructor takes affiliation first, then name, address, phone, footer and
                // logo. Since several of these are strings, a swapped argument would compile and
                // silently mix fields.
                var newCompanyInfo = new CompanyInfo(dto.CompanyAffiliation!, dto.CompanyName!, dto.CompanyAddress, dto.CompanyPhone, dto.ReceiptFooter, dto.CompanyLogo);

                return newCompanyInfo;
            }
            return null;
        }
    }
}
