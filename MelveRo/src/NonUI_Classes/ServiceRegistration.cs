/*
 * Assembles the application's dependency-injection container in three passes (data access,
 * outbound sync, inbound feed), then builds the provider. Every registration is a singleton, so
 * each service resolves to one shared instance for the provider's lifetime. Most repositories are
 * registered once by concrete type and then forwarded from their interface, so both lookups return
 * the same object. The static route table sends every listed entity key to the same push path,
 * matched case-insensitively, and is handed to the HTTP dispatcher. Inbound feed handlers share
 * one interface and are collected, in registration order, into the applicator.
 */
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Application;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Pharmacy;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Inventory;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Transactions.Monetary;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Pharmacy;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Inventory;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Transactions.Monetary;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Sync;
using ZaldeTro.Dranerel.SqlDataAccess.Core;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http;
using MelveRo.DataAccess;
using MelveRo.Pages;
using MelveRo.Sync;
using MelveRo.Sync.Feed;
using MelveRo.Sync.Feed.Handlers;

namespace MelveRo.NonUI_Classes;

/// <summary>
/// Builds the DI container that resolves the repositories, outbound sync
/// services and inbound feed services.
/// </summary>
internal static class ServiceRegistration
{
    /// <summary>
    /// Maps every synchronizable entity type to its push route. All types
    /// currently use <c>/api/sync/push</c>.
    /// </summary>
    internal static readonly IReadOnlyDictionary<string, string> EntityRoutes =
        new Dictionary<string, string>(
            StringComparer.OrdinalIgnoreCase
        )
        {
            // Transactions
            ["sale"] = "/api/sync/push",
            ["purchase"] = "/api/sync/push",
            ["returnsin"] = "/api/sync/push",
            ["returnsout"] = "/api/sync/push",
            ["adjustment"] = "/api/sync/push",
            ["inventorytransfer"] = "/api/sync/push",
            ["purchaseorder"] = "/api/sync/push",
            ["requisition"] = "/api/sync/push",
            ["siv"] = "/api/sync/push",
            ["srv"] = "/api/sync/push",
            // Monetary
            ["cashtransfer"] = "/api/sync/push",
            ["customerpayment"] = "/api/sync/push",
            ["expensepayment"] = "/api/sync/push",
            ["receipt"] = "/api/sync/push",
            ["supplierpayment"] = "/api/sync/push",
            // Base/location/session
            ["applicationuser"] = "/api/sync/push",
            ["businesslocation"] = "/api/sync/push",
            ["activitysession"] = "/api/sync/push",
            // Global catalogue
            ["product"] = "/api/sync/push",
            ["service"] = "/api/sync/push",
            ["inventory"] = "/api/sync/push",
            ["drugproduct"] = "/api/sync/push",
            // Partners/masters
            ["client"] = "/api/sync/push",
            ["supplier"] = "/api/sync/push",
            ["copayer"] = "/api/sync/push",
            ["copayment"] = "/api/sync/push",
            ["expense"] = "/api/sync/push",
            ["cashaccount"] = "/api/sync/push",
            ["companyinfo"] = "/api/sync/push",
            ["wrxsettings"] = "/api/sync/push",
            // Recurring sales and stocktaking
            ["recurringsale"] = "/api/sync/push",
            ["stocktakedocument"] = "/api/sync/push",
            ["stockdiscrepancyreport"] = "/api/sync/push",
        };

    /// <summary>
    /// Registers all services.
    /// </summary>
    /// <param name="connectionString">
    /// Store-location connection string accepted by
    /// <see cref="SqlConnectionFactory"/>.
    /// </param>
    /// <returns>Provider containing repositories and application services.</returns>
    internal static IServiceProvider Build(
        string connectionString,
        SyncApiConfig syncConfig,
        SyncOutboxWorkerOptions workerOptions,
        SyncFeedWorkerOptions feedWorkerOptions
    )
    {
        // A fresh collection is made per call, so calling Build twice yields two independent
        // providers, each with its own connection factory, dispatcher and other singletons.
        ServiceCollection services = new();
        // Register must supply the interface registrations that RegisterSync casts back to
        // concrete types. Without it, resolving StockTakeDocumentRepository would throw, because
        // IStocktakeDocumentRepository would have no registration. Order across the three calls
        // matters only for a type registered more than once, where the last registration wins for
        // single resolution.
        Register(services, connectionString);
        RegisterSync(services, syncConfig, workerOptions);
        RegisterFeed(services, feedWorkerOptions);
        // Built with default options, so missing dependencies and bad arguments are not checked
        // here. They surface as exceptions on first resolution of the affected service; for
        // example, an invalid BaseUrl only fails when ISyncDispatcher is first requested.
        return services.BuildServiceProvider();
    }


    /// <summary>
    /// Registers the connection factory and every repository, cache and DTO mapper that the sync
    /// and feed registrations depend on. The main pattern is to register the concrete type first,
    /// then the interface as a factory returning that same concrete instance.
    /// </summary>
    private static void Register(
        IServiceCollection s,
        string connectionString
    )
    {
        // The lambda ignores the provider and captures connectionString. The factory is created
        // lazily on first resolution and then reused by every consumer of ISqlConnectionFactory.
        s.AddSingleton<ISqlConnectionFactory>(_ => new SqlConnectionFactory(
            connectionString
        ));
        s.AddSingleton<ApplicationUserRepository>();
        // Forwarding keeps one instance behind both keys: resolving ApplicationUserRepository and
        // IApplicationUserRepository returns the same reference.
        // AddSingleton<IApplicationUserRepository, ApplicationUserRepository>() would instead
        // create a second, separate instance, so consumers using different keys would hold
        // different objects.
        s.AddSingleton<IApplicationUserRepository>(sp =>
            sp.GetRequiredService<ApplicationUserRepository>()
        );
        s.AddSingleton<ProductRepository>();
        s.AddSingleton<IProductRepository>(sp =>
            sp.GetRequiredService<ProductRepository>()
        );
        s.AddSingleton<ServiceRepository>();
        s.AddSingleton<IServiceRepository>(sp =>
            sp.GetRequiredService<ServiceRepository>()
        );
        s.AddSingleton<DrugRepository>();
        s.AddSingleton<IDrugRepository>(sp =>
            sp.GetRequiredService<DrugRepository>()
        );
        s.AddSingleton<DrugProductRepository>();
        s.AddSingleton<IDrugProductRepository>(sp =>
            sp.GetRequiredService<DrugProductRepository>()
        );
        s.AddSingleton<ClientRepository>();
        s.AddSingleton<IClientRepository>(sp =>
            sp.GetRequiredService<ClientRepository>()
        );
        s.AddSingleton<CopayerRepository>();
        s.AddSingleton<ICopayerRepository>(sp =>
            sp.GetRequiredService<CopayerRepository>()
        );
        s.AddSingleton<SupplierRepository>();
        s.AddSingleton<ISupplierRepository>(sp =>
            sp.GetRequiredService<SupplierRepository>()
        );
        s.AddSingleton<ExpenseRepository>();
        s.AddSingleton<IExpenseRepository>(sp =>
            sp.GetRequiredService<ExpenseRepository>()
        );
        s.AddSingleton<CashAccountRepository>();
        s.AddSingleton<ICashAccountRepository>(sp =>
            sp.GetRequiredService<CashAccountRepository>()
        );

        // Inventory support
        s.AddSingleton<IItemGroupRepository, ItemGroupRepository>();
        // These two are registered only under their interfaces, so nothing here answers a request
        // for the concrete ItemGroupRepository or ShelfLocationRepository types.
        s.AddSingleton<IShelfLocationRepository, ShelfLocationRepository>();

        // Base repositories
        s.AddSingleton<CompanyInfoRepository>();
        s.AddSingleton<FensatixSettingsRepository>();

        // Transaction repositories
        s.AddSingleton<HistoryRepository>();
        s.AddSingleton<ActivitySummaryRepository>();
        s.AddSingleton<SummaryModelRepository>();

        // Cached repositories
        s.AddSingleton<CachedApplicationUserRepository>();
        s.AddSingleton<BusinessLocationRepository>();
        s.AddSingleton<IBusinessLocationRepository>(sp =>
            sp.GetRequiredService<BusinessLocationRepository>()
        );
        // Cached repositories are registered by concrete type only, so a consumer must ask for the
        // Cached class by name. Requesting IBusinessLocationRepository yields the plain
        // BusinessLocationRepository forwarded above.
        s.AddSingleton<CachedBusinessLocationRepository>();
        s.AddSingleton<CachedCopayerRepository>();
        s.AddSingleton<CachedClientRepository>();
        s.AddSingleton<CachedSupplierRepository>();
        s.AddSingleton<CachedExpenseRepository>();
        s.AddSingleton<CachedCashAccountRepository>();
        s.AddSingleton<CachedItemGroupRepository>();
        s.AddSingleton<CachedShelfLocationRepository>();
        s.AddSingleton<CachedProductRepository>();
        s.AddSingleton<InventoryRepository>();
        s.AddSingleton<IInventoryRepository>(sp =>
            sp.GetRequiredService<InventoryRepository>()
        );
        s.AddSingleton<CachedInventoryRepository>();
        s.AddSingleton<CachedServiceRepository>();
        s.AddSingleton<CachedDrugRepository>();
        s.AddSingleton<CachedDrugProductRepository>();

        // DTO mappers
        s.AddSingleton<SaleDtoMapper>();
        // Each mapper is a concrete-only singleton with no interface key.
        s.AddSingleton<PurchaseDtoMapper>();
        s.AddSingleton<AdjustmentDtoMapper>();
        s.AddSingleton<RequisitionDtoMapper>();
        s.AddSingleton<ReturnsInDtoMapper>();
        s.AddSingleton<ReturnsOutDtoMapper>();
        s.AddSingleton<InventoryTransferDtoMapper>();
        s.AddSingleton<PurchaseOrderDtoMapper>();
        s.AddSingleton<SivDtoMapper>();
        s.AddSingleton<SrvDtoMapper>();
        s.AddSingleton<StockTakeDocumentDtoMapper>();
        s.AddSingleton<StockDiscrepancyReportDtoMapper>();
        s.AddSingleton<CashTransferDtoMapper>();
        s.AddSingleton<CustomerPaymentDtoMapper>();
        s.AddSingleton<ExpensePaymentDtoMapper>();
        s.AddSingleton<ReceiptDtoMapper>();
        s.AddSingleton<SupplierPaymentDtoMapper>();

        // Transaction repositories
        s.AddSingleton<SaleRepository>();
        s.AddSingleton<ISaleRepository>(sp => sp.GetRequiredService<SaleRepository>());
        s.AddSingleton<PurchaseRepository>();
        s.AddSingleton<IPurchaseRepository>(sp => sp.GetRequiredService<PurchaseRepository>());
        s.AddSingleton<AdjustmentRepository>();
        s.AddSingleton<IAdjustmentRepository>(sp => sp.GetRequiredService<AdjustmentRepository>());
        s.AddSingleton<InventoryTransferRepository>();
        s.AddSingleton<IInventoryTransferRepository>(sp => sp.GetRequiredService<InventoryTransferRepository>());
        s.AddSingleton<RequisitionRepository>();
        s.AddSingleton<IRequisitionRepository>(sp => sp.GetRequiredService<RequisitionRepository>());
        s.AddSingleton<ReturnsInRepository>();
        s.AddSingleton<IReturnsInRepository>(sp => sp.GetRequiredService<ReturnsInRepository>());
        s.AddSingleton<ReturnsOutRepository>();
        s.AddSingleton<IReturnsOutRepository>(sp => sp.GetRequiredService<ReturnsOutRepository>());
        s.AddSingleton<SivRepository>();
        s.AddSingleton<ISivRepository>(sp => sp.GetRequiredService<SivRepository>());
        s.AddSingleton<SrvRepository>();
        s.AddSingleton<ISrvRepository>(sp => sp.GetRequiredService<SrvRepository>());
        // The concrete StockTakeDocumentRepository is registered under
        // IStocktakeDocumentRepository; RegisterSync forwards its own type to that instance.
        s.AddSingleton<IStocktakeDocumentRepository, StockTakeDocumentRepository>();
        // Registered by interface with its implementation type. RegisterSync casts the interface
        // instance back to StockDiscrepancyReportRepository, which works only while this
        // implementation type stays as written.
        s.AddSingleton<IStockDiscrepancyReportRepository, StockDiscrepancyReportRepository>();

        // Recurring-sale repository
        s.AddSingleton<IRecurringSaleRepository, RecurringSaleRepository>();
        s.AddSingleton<CashTransferRepository>();
        s.AddSingleton<ICashTransferRepository>(sp => sp.GetRequiredService<CashTransferRepository>());
        s.AddSingleton<CustomerPaymentRepository>();
        s.AddSingleton<ICustomerPaymentRepository>(sp => sp.GetRequiredService<CustomerPaymentRepository>());
        s.AddSingleton<ExpensePaymentRepository>();
        s.AddSingleton<IExpensePaymentRepository>(sp => sp.GetRequiredService<ExpensePaymentRepository>());
        s.AddSingleton<ReceiptRepository>();
        s.AddSingleton<IReceiptRepository>(sp => sp.GetRequiredService<ReceiptRepository>());
        s.AddSingleton<SupplierPaymentRepository>();
        s.AddSingleton<ISupplierPaymentRepository>(sp => sp.GetRequiredService<SupplierPaymentRepository>());
        s.AddSingleton<PurchaseOrderRepository>();
        s.AddSingleton<IPurchaseOrderRepository>(sp => sp.GetRequiredService<PurchaseOrderRepository>());

        // Session and cash-handling repositories.
        s.AddSingleton<ActivitySessionRepository>();
        s.AddSingleton<IActivitySessionRepository>(sp =>
            sp.GetRequiredService<ActivitySessionRepository>()
        );
        // These caches and the aggregate TransactionDtoMappers are concrete-only singletons, so
        // every consumer shares one instance of each.
        s.AddSingleton<InventoryCache>();
        s.AddSingleton<ProductCache>();
        s.AddSingleton<TransactionDtoMappers>();
        s.AddSingleton<CashHandlingSessionRepository>();
        s.AddSingleton<ICashHandlingSessionRepository>(sp =>
            sp.GetRequiredService<CashHandlingSessionRepository>()
        );
        s.AddSingleton<ExpiryInventoryRepository>();
        s.AddSingleton<DeletedInventoryBinRepository>();
        // These two are written with full namespaces, so each line names exactly that type
        // whatever the using directives bring into scope.
        s.AddSingleton<MelveRo.DataAccess.CopayerBalanceAdjustmentRepository>();
        s.AddSingleton<ZaldeTro.Dranerel.SqlDataAccess.Client.Base.SqlBootstrapRepository>();
        s.AddSingleton<BootstrapCoordinator>();
        s.AddSingleton<CmamDashboard.Data.MigrationRunner>();
    }

    private static void RegisterSync(
        IServiceCollection s,
        SyncApiConfig syncConfig,
        SyncOutboxWorkerOptions workerOptions
    )
    {
        // Mapper and outbox store must be resolvable without heavyweight dispatch configuration.
        s.AddSingleton<ISyncPayloadMapper, SyncPayloadMapper>();
        s.AddSingleton<ISyncOutboxStore, SqlSyncOutboxStore>();
        s.AddSingleton<IEntityMappingStore, SqlEntityMappingStore>();
        // Built eagerly with fixed arguments and registered as an instance, so every resolver gets
        // this one object and its values are not read from configuration.
        s.AddSingleton(new SyncRetryPolicy(2, 900, 3));
        // The caller's option objects are registered as instances, so the provider hands back
        // these exact objects rather than constructing new ones.
        s.AddSingleton(workerOptions);
        s.AddSingleton(syncConfig);
        // Remote token store + runtime auth session.
        s.AddSingleton<IRemoteTokenStore, SqlRemoteTokenStore>();
        s.AddSingleton<RemoteAuthorizationSession>();
        // ApiSyncDispatcher wired with an HttpClient authorized through RemoteAuthorizationSession.
        s.AddSingleton<ISyncDispatcher>(sp =>
        {
            // Runs once, on the first request for ISyncDispatcher; the resulting HttpClient then
            // lives as long as the provider.
            SyncApiConfig config = sp.GetRequiredService<SyncApiConfig>();
            RemoteAuthorizationSession authSession =
                sp.GetRequiredService<RemoteAuthorizationSession>();
            // RemoteAuthorizationHandler sits in front of every request sent through this client.
            // new Uri throws if BaseUrl is null or not an absolute URI, and that error appears at
            // this first resolution rather than at Build.
            HttpClient http = new(new RemoteAuthorizationHandler(authSession))
            {
                BaseAddress = new Uri(config.BaseUrl),
                Timeout = TimeSpan.FromSeconds(30),
            };
            // The dispatcher receives the shared static EntityRoutes table. Its case-insensitive
            // comparer means a key written as Sale or SALE still finds /api/sync/push.
            return new ApiSyncDispatcher(http, EntityRoutes, config.SourceClientId);
        });
        s.AddSingleton<OutboundPayloadTranslator>();
        s.AddSingleton<SyncOutboxWorker>();
        // SyncUploadBackfiller resolves these repositories by their own type; each is forwarded to the
        // instance registered under its interface.
        s.AddSingleton(sp => (StockTakeDocumentRepository)sp.GetRequiredService<IStocktakeDocumentRepository>());
        s.AddSingleton(sp => (StockDiscrepancyReportRepository)sp.GetRequiredService<IStockDiscrepancyReportRepository>());
        s.AddSingleton(sp => (RecurringSaleRepository)sp.GetRequiredService<IRecurringSaleRepository>());
    }

    /// <summary>
    /// Registers the inbound path: HTTP clients, cursor and inbox stores, the per-entity handlers,
    /// and the applicator and worker that consume them.
    /// </summary>
    private static void RegisterFeed(
        IServiceCollection s,
        SyncFeedWorkerOptions feedWorkerOptions
    )
    {
        s.AddSingleton(feedWorkerOptions);
        s.AddSingleton<SyncFeedHttpClient>();
        s.AddSingleton<SyncBackfillHttpClient>();
        // Remote authorization coordinator shared by outbound and inbound calls.
        s.AddSingleton<MelveRo.Sync.Feed.IRemoteAuthorizationCoordinator,
            MelveRo.Sync.Feed.RemoteAuthorizationCoordinator>();
        // Inbox cursor.
        s.AddSingleton<SyncInboxCursorStore>();
        // Inbox store and feed handlers.
        s.AddSingleton<SyncFeedInboxStore>();
        // Each ISyncFeedHandler line adds another descriptor rather than replacing the previous
        // one. GetServices returns all of them in the order added, while a single
        // GetRequiredService<ISyncFeedHandler> would return only the last, ReceiptFeedHandler.
        s.AddSingleton<ISyncFeedHandler, ActivitySessionFeedHandler>();
        // SummaryModel DTO mapper.
        s.AddSingleton<ZaldeTro.Dranerel.DataAccess.Abstractions
            .SummaryModelDTOMapper>();
        s.AddSingleton<MinimalBusinessTransactionExtension>();
        // A single BillingPage instance is shared by every resolution for the provider's lifetime.
        // Placing these non-handler lines between handler registrations does not change the
        // handler order.
        s.AddSingleton<BillingPage>();
        s.AddSingleton<ISyncFeedHandler, ApplicationUserFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, BusinessLocationFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, ClientFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, SupplierFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, CopayerFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, CopaymentFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, ExpenseFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, CashAccountFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, ProductFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, ServiceFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, DrugFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, DrugProductFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, InventoryFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, SaleFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, PurchaseFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, ReturnsInFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, ReturnsOutFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, AdjustmentFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, InventoryTransferFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, PurchaseOrderFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, RequisitionFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, SivFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, SrvFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, CashTransferFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, CustomerPaymentFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, SupplierPaymentFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, ExpensePaymentFeedHandler>();
        s.AddSingleton<ISyncFeedHandler, ReceiptFeedHandler>();
        // GetServices enumerates the handlers in registration order, from
        // ActivitySessionFeedHandler first to ReceiptFeedHandler last, and each handler is its own
        // singleton. Adding a handler needs only another ISyncFeedHandler line. Registering the
        // same type twice would hand the applicator two instances of it.
        s.AddSingleton<SyncFeedApplicator>(sp =>
            new SyncFeedApplicator(sp.GetServices<ISyncFeedHandler>()));
        s.AddSingleton<SyncFeedWorker>();
    }
}
