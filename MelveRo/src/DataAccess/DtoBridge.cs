/*
 * Converts domain entities to their DTO shapes and back, and saves entities through repositories.
 * Every conversion forwards to a mapper and adds no logic of its own. Transaction and stocktake
 * types use a mapper instance resolved through App.Get. User, company, pharmacy, inventory and
 * account types call static mappers instead, and some of those also receive the current session's
 * user name. The SaveAndAdoptAsync overloads chain the two steps: map the entity to a DTO, save
 * that DTO, and copy the stored ID back onto the entity so later calls see it as persisted.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using ZaldeTro.Dranerel.dto.Transactions.Inventory;
using ZaldeTro.Dranerel.InventoryTransactions;

using ZaldeTro.Dranerel.dto.Stocktaking;
using ZaldeTro.Dranerel.Stocktaking;

using ZaldeTro.Dranerel.dto.Transactions.Monetary;
using ZaldeTro.Dranerel.MonetaryTransactions;

using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.Base;

using ZaldeTro.Dranerel.Application;

using ZaldeTro.Dranerel.dto.Pharmacy;
using ZaldeTro.Dranerel.Pharmacy;

using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.Inventory;

using ZaldeTro.Dranerel.dto.Transactions;
using ZaldeTro.Dranerel.Transactions;

using ZaldeTro.Dranerel.Service;

using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;

namespace MelveRo.DataAccess;

/// <summary>
/// A static holder for extension methods, so callers write entity.ToDto(), dto.ToEntity() or
/// repo.SaveAndAdoptAsync(entity, companyId) without naming a mapper. It keeps no state of its own:
/// the company and user values below are read from the active session each time they are used.
/// </summary>
internal static class DtoBridge
{
    /// <summary>
    /// Unlike CurrentUserName, this uses no null-conditional access. It therefore requires an
    /// active session with a host user, and throws NullReferenceException without one. The
    /// SaveAndAdoptAsync overloads take companyId as a parameter and do not read this property.
    /// </summary>
    internal static int CurrentCompanyId => ZaldeTro.Dranerel.Base.ActivitySession.CurrentSession.HostUser.CompanyId;
    /// <summary>
    /// Falls back to an empty string when there is no session or host user. Mappers that take a
    /// user name therefore always get a non-null string, though it can be empty.
    /// </summary>
    static string CurrentUserName => ZaldeTro.Dranerel.Base.ActivitySession.CurrentSession?.HostUser?.Name ?? string.Empty;


    // ════════════════════════════════════════════════════════════════
    //  ➊ ENTITY → DTO  /  DTO → ENTITY   — plain delegates
    // ════════════════════════════════════════════════════════════════

    //── InventoryTransactions ──────────────────────────────────────
    internal static SaleDto ToDto(this Sale x) => App.Get<SaleDtoMapper>().ToDto(x);
    /// <summary>
    /// Each pair looks up its mapper through App.Get on every call rather than holding a reference.
    /// The mapper used is whatever App.Get returns at call time, so that type must be resolvable
    /// before any conversion runs.
    /// </summary>
    internal static Sale ToEntity(this SaleDto x) => App.Get<SaleDtoMapper>().FromDto(x);

    internal static PurchaseDto ToDto(this Purchase x) => App.Get<PurchaseDtoMapper>().ToDto(x);
    internal static Purchase ToEntity(this PurchaseDto x) => App.Get<PurchaseDtoMapper>().FromDto(x);

    internal static ReturnsInDto ToDto(this ReturnsIn x) => App.Get<ReturnsInDtoMapper>().ToDto(x);
    internal static ReturnsIn ToEntity(this ReturnsInDto x) => App.Get<ReturnsInDtoMapper>().FromDto(x);

    internal static ReturnsOutDto ToDto(this ReturnsOut x) => App.Get<ReturnsOutDtoMapper>().ToDto(x);
    internal static ReturnsOut ToEntity(this ReturnsOutDto x) => App.Get<ReturnsOutDtoMapper>().FromDto(x);

    internal static AdjustmentDto ToDto(this Adjustment x) => App.Get<AdjustmentDtoMapper>().ToDto(x);
    internal static Adjustment ToEntity(this AdjustmentDto x) => App.Get<AdjustmentDtoMapper>().FromDto(x);

    internal static InventoryTransferDto ToDto(this InventoryTransfer x) => App.Get<InventoryTransferDtoMapper>().ToDto(x);
    internal static InventoryTransfer ToEntity(this InventoryTransferDto x) => App.Get<InventoryTransferDtoMapper>().FromDto(x);

    internal static PurchaseOrderDto ToDto(this PurchaseOrder x) => App.Get<PurchaseOrderDtoMapper>().ToDto(x);
    internal static PurchaseOrder ToEntity(this PurchaseOrderDto x) => App.Get<PurchaseOrderDtoMapper>().FromDto(x);

    internal static RequisitionDto ToDto(this Requisition x) => App.Get<RequisitionDtoMapper>().ToDto(x);
    internal static Requisition ToEntity(this RequisitionDto x) => App.Get<RequisitionDtoMapper>().FromDto(x);

    /// <summary>
    /// SIV and SRV are converted the same way as the other inventory documents, through their own
    /// mappers.
    /// </summary>
    internal static SivDto ToDto(this SIV x) => App.Get<SivDtoMapper>().ToDto(x);
    internal static SIV ToEntity(this SivDto x) => App.Get<SivDtoMapper>().FromDto(x);

    internal static SrvDto ToDto(this SRV x) => App.Get<SrvDtoMapper>().ToDto(x);
    internal static SRV ToEntity(this SrvDto x) => App.Get<SrvDtoMapper>().FromDto(x);


    //── StockTakeTransactions ──────────────────────────────────────
    internal static StockTakeDocumentDTO ToDto(this StockTakeDocument x) => App.Get<StockTakeDocumentDtoMapper>().ToDto(x);
    /// <summary>
    /// Stocktake documents follow the same App.Get pattern. Their DTO type names end in an
    /// upper-case DTO suffix, unlike the transaction DTOs above.
    /// </summary>
    internal static StockTakeDocument ToEntity(this StockTakeDocumentDTO x) => App.Get<StockTakeDocumentDtoMapper>().FromDto(x);

    internal static StockDiscrepancyReportDTO ToDto(this StockDiscrepancyReport x) => App.Get<StockDiscrepancyReportDtoMapper>().ToDto(x);
    internal static StockDiscrepancyReport ToEntity(this StockDiscrepancyReportDTO x) => App.Get<StockDiscrepancyReportDtoMapper>().FromDto(x);


    //── FinancialTransactions ──────────────────────────────────────
    internal static ReceiptDto ToDto(this Receipt x) => App.Get<ReceiptDtoMapper>().ToDto(x);
    /// <summary>
    /// Monetary transactions use the same resolve-then-map delegation as the inventory
    /// transactions.
    /// </summary>
    internal static Receipt ToEntity(this ReceiptDto x) => App.Get<ReceiptDtoMapper>().FromDto(x);

    internal static CashTransferDto ToDto(this CashTransfer x) => App.Get<CashTransferDtoMapper>().ToDto(x);
    internal static CashTransfer ToEntity(this CashTransferDto x) => App.Get<CashTransferDtoMapper>().FromDto(x);

    internal static CustomerPaymentDto ToDto(this CustomerPayment x) => App.Get<CustomerPaymentDtoMapper>().ToDto(x);
    internal static CustomerPayment ToEntity(this CustomerPaymentDto x) => App.Get<CustomerPaymentDtoMapper>().FromDto(x);

    internal static SupplierPaymentDto ToDto(this SupplierPayment x) => App.Get<SupplierPaymentDtoMapper>().ToDto(x);
    internal static SupplierPayment ToEntity(this SupplierPaymentDto x) => App.Get<SupplierPaymentDtoMapper>().FromDto(x);

    internal static ExpensePaymentDto ToDto(this ExpensePayment x) => App.Get<ExpensePaymentDtoMapper>().ToDto(x);
    internal static ExpensePayment ToEntity(this ExpensePaymentDto x) => App.Get<ExpensePaymentDtoMapper>().FromDto(x);


    //── UserManagement ──────────────────────────────────────
    internal static ApplicationUserDTO ToDto(this ApplicationUser x) => ZaldeTro.Dranerel.DtoMapper.ApplicationUserDtoMapper.ToDto(x);
    /// <summary>
    /// From here on, mappers are called statically instead of through App.Get, so no registration
    /// is involved for these types.
    /// </summary>
    internal static ApplicationUser ToEntity(this ApplicationUserDTO x) => ZaldeTro.Dranerel.DtoMapper.ApplicationUserDtoMapper.FromDto(x);


    /// <summary>
    /// BusinessLocation has only the entity-to-DTO direction. That is all its SaveAndAdoptAsync
    /// overload needs.
    /// </summary>
    internal static BusinessLocationDTO ToDto(this BusinessLocation x) => ZaldeTro.Dranerel.DtoMapper.Base.BusinessLocationDtoMapper.ToDto(x);


    ////── CompanyInfo  →  CompanyInfoDTO  ───────────────────────────
    internal static CompanyInfoDTO ToDto(this CompanyInfo x) => ZaldeTro.Dranerel.DtoMapper.Base.CompanyInfoDtoMapper.ToDto(x);
    internal static CompanyInfo ToEntity(this CompanyInfoDTO x) => ZaldeTro.Dranerel.DtoMapper.Base.CompanyInfoDtoMapper.FromDto(x);

    ////── FensatixSettings  →  FensatixSettingsDto  ───────────────────────────
    internal static FensatixSettingsDto ToDto(this FensatixSettings x) => ZaldeTro.Dranerel.DtoMapper.Base.FensatixSettingsDtoMapper.ToDto(x);
    internal static FensatixSettings ToEntity(this FensatixSettingsDto x) => ZaldeTro.Dranerel.DtoMapper.Base.FensatixSettingsDtoMapper.FromDto(x);


    internal static DrugDto ToDto(this Drug x) => ZaldeTro.Dranerel.DtoMapper.Pharmacy.DrugDtoMapper.ToDto(x);
    internal static Drug ToEntity(this DrugDto x) => ZaldeTro.Dranerel.DtoMapper.Pharmacy.DrugDtoMapper.FromDto(x);

    /// <summary>
    /// DrugProduct also has only the entity-to-DTO direction.
    /// </summary>
    internal static DrugProductDTO ToDto(this DrugProduct x) => ZaldeTro.Dranerel.DtoMapper.Inventory.DrugProductDtoMapper.ToDto(x);

    /// <summary>
    /// These mappers take a second argument, the current user name read at call time. When no
    /// session exists they receive an empty string, not null.
    /// </summary>
    internal static ProductDTO ToDto(this Product x) => ZaldeTro.Dranerel.DtoMapper.Inventory.ProductDtoMapper.ToDto(x, CurrentUserName);
    internal static ServiceDTO ToDto(this Service x) => ZaldeTro.Dranerel.DtoMapper.Inventory.ServiceDtoMapper.ToDto(x, CurrentUserName);
    internal static InventoryDTO ToDto(this Inventory x) => ZaldeTro.Dranerel.DtoMapper.Inventory.InventoryDtoMapper.ToDto(x, CurrentUserName);

    internal static CashAccountDTO ToDto(this CashAccount x) => ZaldeTro.Dranerel.DtoMapper.Transactions.CashAccountDtoMapper.ToDto(x, CurrentUserName);

    internal static ClientDTO ToDto(this Client x) => ZaldeTro.Dranerel.DtoMapper.Transactions.ClientDtoMapper.ToDto(x, CurrentUserName);
    internal static CopayerDTO ToDto(this Copayer x) => ZaldeTro.Dranerel.DtoMapper.Transactions.CopayerDtoMapper.ToDto(x, CurrentUserName);
    internal static ExpenseDTO ToDto(this Expense x) => ZaldeTro.Dranerel.DtoMapper.Transactions.ExpenseDtoMapper.ToDto(x, CurrentUserName);
    internal static SupplierDTO ToDto(this Supplier x) => ZaldeTro.Dranerel.DtoMapper.Transactions.SupplierDtoMapper.ToDto(x, CurrentUserName);

    /// <summary>
    /// The user name passed here comes from the current session, not from the ActivitySession being
    /// converted, so the two can belong to different sessions.
    /// </summary>
    internal static ActivitySessionDTO ToDto(this ActivitySession x) => ZaldeTro.Dranerel.DtoMapper.Base.ActivitySessionDtoMapper.ToDto(x, CurrentUserName);

    // ════════════════════════════════════════════════════════════════
    //  ➋ REPOSITORY EXTENSIONS - for repositories that have .ID property
    // ════════════════════════════════════════════════════════════════


    // for repositories that have .ID property
    #region Repository extensions

    internal static async Task<FensatixResponse> SaveAndAdoptAsync(this IRepository<ProductDTO> repo, Product entity, int companyId)
    {
        // Every overload in this region follows the same three steps: map, save, then adopt the
        // ID. Example: a new Product whose ID is 0 is mapped to a DTO with ID 0. If the repository
        // leaves 57 on that DTO and reports success, the Product's ID becomes 57.
        var dto = entity.ToDto();
        var response = await repo.SaveAsync(dto, companyId);
        // dto.ID is read only after the save, and only when Status is true. A failed save leaves
        // the entity's ID unchanged. Only the ID is copied back; any other field the repository
        // sets on the DTO does not reach the entity.
        if (response.Status) entity.ID = dto.ID;
        // The response is returned unchanged in both cases, so the caller must check Status to
        // learn whether the save succeeded.
        return response;
    }




    /// <summary>
    /// The same adopt-ID pattern applies here. The mapper call inside ToDto also reads
    /// CurrentUserName.
    /// </summary>
    internal static async Task<FensatixResponse> SaveAndAdoptAsync(this IRepository<InventoryDTO> repo, Inventory entity, int companyId)
    {
        var dto = entity.ToDto();
        var response = await repo.SaveAsync(dto, companyId);
        if (response.Status) entity.ID = dto.ID;
        return response;
    }

    internal static async Task<FensatixResponse> SaveAndAdoptAsync(this IRepository<ServiceDTO> repo, Service entity, int companyId)
    {
        var dto = entity.ToDto();
        var response = await repo.SaveAsync(dto, companyId);
        if (response.Status) entity.ID = dto.ID;
        return response;
    }



    /// <summary>
    /// DrugProduct is mapped by its static mapper without a user name; the save and ID adoption
    /// match the other overloads.
    /// </summary>
    internal static async Task<FensatixResponse> SaveAndAdoptAsync(this IRepository<DrugProductDTO> repo, DrugProduct entity, int companyId)
    {
        var dto = entity.ToDto();
        var response = await repo.SaveAsync(dto, companyId);
        if (response.Status) entity.ID = dto.ID;
        return response;
    }

    /// <summary>
    /// Clients, suppliers, copayers, expenses and cash accounts all pass CurrentUserName into their
    /// mappers through ToDto.
    /// </summary>
    internal static async Task<FensatixResponse> SaveAndAdoptAsync(this IRepository<ClientDTO> repo, Client entity, int companyId)
    {
        var dto = entity.ToDto();
        var response = await repo.SaveAsync(dto, companyId);
        if (response.Status) entity.ID = dto.ID;
        return response;
    }

    internal static async Task<FensatixResponse> SaveAndAdoptAsync(this IRepository<SupplierDTO> repo, Supplier entity, int companyId)
    {
        var dto = entity.ToDto();
        var response = await repo.SaveAsync(dto, companyId);
        if (response.Status) entity.ID = dto.ID;
        return response;
    }
    internal static async Task<FensatixResponse> SaveAndAdoptAsync(this IRepository<CopayerDTO> repo, Copayer entity, int companyId)
    {
        var dto = entity.ToDto();
        var response = await repo.SaveAsync(dto, companyId);
        if (response.Status) entity.ID = dto.ID;
        return response;
    }

    internal static async Task<FensatixResponse> SaveAndAdoptAsync(this IRepository<ExpenseDTO> repo, Expense entity, int companyId)
    {
        var dto = entity.ToDto();
        var response = await repo.SaveAsync(dto, companyId);
        if (response.Status) entity.ID = dto.ID;
        return response;
    }

    internal static async Task<FensatixResponse> SaveAndAdoptAsync(this IRepository<CashAccountDTO> repo, CashAccount entity, int companyId)
    {
        var dto = entity.ToDto();
        var response = await repo.SaveAsync(dto, companyId);
        if (response.Status) entity.ID = dto.ID;
        return response;
    }

    /// <summary>
    /// BusinessLocation uses its static mapper; its ID is adopted only when the save succeeds.
    /// </summary>
    internal static async Task<FensatixResponse> SaveAndAdoptAsync(this IRepository<BusinessLocationDTO> repo, BusinessLocation entity, int companyId)
    {
        var dto = entity.ToDto();
        var response = await repo.SaveAsync(dto, companyId);
        if (response.Status) entity.ID = dto.ID;
        return response;
    }


    /// <summary>
    /// Transaction documents resolve their mapper through App.Get inside ToDto. Apart from that,
    /// the save follows the same steps as the master-data overloads above.
    /// </summary>
    internal static async Task<FensatixResponse> SaveAndAdoptAsync(this IRepository<SaleDto> repo, Sale entity, int companyId)
    {
        var dto = entity.ToDto();
        var response = await repo.SaveAsync(dto, companyId);
        if (response.Status) entity.ID = dto.ID;
        return response;
    }

    internal static async Task<FensatixResponse> SaveAndAdoptAsync(this IRepository<PurchaseOrderDto> repo, PurchaseOrder entity, int companyId)
    {
        var dto = entity.ToDto();
        var response = await repo.SaveAsync(dto, companyId);
        if (response.Status) entity.ID = dto.ID;
        return response;
    }

    internal static async Task<FensatixResponse> SaveAndAdoptAsync(this IRepository<AdjustmentDto> repo, Adjustment entity, int companyId)
    {
        var dto = entity.ToDto();
        var response = await repo.SaveAsync(dto, companyId);
        if (response.Status) entity.ID = dto.ID;
        return response;
    }

    /// <summary>
    /// Stocktake documents and discrepancy reports are saved the same way. Only the document's ID
    /// is copied back; nothing nested inside the DTO is carried back to the entity.
    /// </summary>
    internal static async Task<FensatixResponse> SaveAndAdoptAsync(this IRepository<StockTakeDocumentDTO> repo, StockTakeDocument entity, int companyId)
    {
        var dto = entity.ToDto();
        var response = await repo.SaveAsync(dto, companyId);
        if (response.Status) entity.ID = dto.ID;
        return response;
    }

    internal static async Task<FensatixResponse> SaveAndAdoptAsync(this IRepository<StockDiscrepancyReportDTO> repo, StockDiscrepancyReport entity, int companyId)
    {
        var dto = entity.ToDto();
        var response = await repo.SaveAsync(dto, companyId);
        if (response.Status) entity.ID = dto.ID;
        return response;
    }


    #endregion


    /// <summary>
    /// This overload sits outside the region because the user repository is not an IRepository of
    /// the DTO type and its SaveAsync takes extra arguments. passCode and locationIds are forwarded
    /// as given, without checks or changes.
    /// </summary>
    internal static async Task<FensatixResponse> SaveAndAdoptAsync(this IApplicationUserRepository repo, ApplicationUser entity, string passCode, List<int> locationIds, int companyId)
    {
        var dto = entity.ToDto();
        // The arguments go in the order DTO, passCode, location IDs, company ID. After the save,
        // the ID is adopted exactly as in the generic overloads.
        var response = await repo.SaveAsync(dto, passCode,locationIds , companyId);
        if (response.Status) entity.ID = dto.ID;
        return response;
    }



}
