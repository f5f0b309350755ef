/*
 * Reads and writes drug products, each stored as a product row plus a drug_product row with the
 * same id, and keeps active ingredient IDs and class names in two child tables. Write methods use
 * the caller's connection and transaction. They run the product statement first because its
 * generated id keys every later row, and the caller commits or rolls back. Update and delete
 * return the product's company id, or null when no product row has that id. Reads map the joined
 * row, close the reader, then reuse the same command to load the child lists.
 */
using System.Data;
using ZaldeTro.Dranerel.dto.InventoryManagement;
using ZaldeTro.Dranerel.dto.Pharmacy;
using Microsoft.Data.SqlClient;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Pharmacy;

public sealed class DrugProductSqlStore
{
    /// <summary>
    /// Shared select joining product to drug_product on id. Callers append a where clause on alias
    /// a, so a product without a drug_product row is never returned.
    /// </summary>
    private const string SelectDrugProductSql = """
        select id, product_name, order_level, optimum_quantity, emergency_order_level,
               groupname, isinactive, created, userass, defaultmarkup, barcode, vatable, vatrate, is_branded,
               b.manufacturer, ma_holder, country_manufactured, dosage_form
        from product a
        inner join drug_product b on a.id = b.product_id
        """;

    /// <summary>
    /// Inserts the product row and copies the generated id and created timestamp back onto the DTO,
    /// then inserts detail and child rows keyed by that id. With preserveCreated true, drug.Created
    /// is written as given. With false, created is left out so the database supplies it. Either way
    /// the value read back replaces drug.Created.
    /// </summary>
    public async Task InsertAsync(
        DrugProductDTO drug,
        int companyId,
        bool preserveCreated,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(drug);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        // The name is checked before any command is created, so a blank name throws without
        // touching the database.
        if (string.IsNullOrWhiteSpace(drug.Name)) throw new ArgumentException("Invalid Name!", nameof(drug));
        // Branded names get the registered mark once, on the caller's DTO itself: "Panadol"
        // becomes "Panadol®". A name already holding ® is left alone, so saving twice does not
        // double it.
        if (drug.IsBranded && !drug.Name.Contains('®')) drug.Name += "®";

        await using var command = connection.CreateCommand();
        // SqlClient rejects a command on a connection with a pending transaction unless the
        // command is enrolled in it, so every write command here sets Transaction.
        command.Transaction = transaction;
        AddProductParameters(command, drug, companyId);

        if (!preserveCreated)
        {
            command.CommandText = """
                insert into product
                    (company_id, product_name, order_level, optimum_quantity, emergency_order_level,
                     groupname, isinactive, userass, barcode, defaultmarkup, openingbalance, vatable, vatrate)
                output inserted.id, inserted.created
                values
                    (@company_id, @name, @order_level, @optimum_quantity, @emergency_order_level,
                     @group, @inactive, @userass, @barcode, @markup, @opening_balance, @vatable, @vatrate)
                """;
        }
        else
        {
            // Only this branch adds @created, and only this branch's SQL text references it.
            command.Parameters.AddWithValue("@created", drug.Created);
            command.CommandText = """
                insert into product
                    (company_id, product_name, order_level, optimum_quantity, emergency_order_level,
                     groupname, isinactive, userass, barcode, defaultmarkup, openingbalance, created, vatable, vatrate)
                output inserted.id, inserted.created
                values
                    (@company_id, @name, @order_level, @optimum_quantity, @emergency_order_level,
                     @group, @inactive, @userass, @barcode, @markup, @opening_balance, @created, @vatable, @vatrate)
                """;
        }

        // The OUTPUT clause returns id and created as one result row. No row means there is
        // nothing to key the detail rows on.
        await using var reader = await command.ExecuteReaderAsync();
        if (!await reader.ReadAsync()) throw new InvalidOperationException("The drug product insert did not return an ID and creation timestamp.");
        drug.ID = reader.GetInt32(0);
        drug.Created = reader.GetDateTime(1);
        // The reader must close before another command runs on this connection, because by default
        // a connection allows one open reader.
        await reader.CloseAsync();

        await InsertDetailRowsAsync(drug, connection, transaction);
    }

    /// <summary>
    /// Updates the product columns. When a row matched, it also rewrites the drug_product details
    /// and replaces the ingredient and class lists. Returns that row's company id, or null when no
    /// product has drug.ID, in which case no other table is touched. Company and assigned user
    /// columns are not changed.
    /// </summary>
    public async Task<int?> UpdateAsync(DrugProductDTO drug, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(drug);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);
        if (drug.ID == 0) throw new ArgumentException("A valid ID is required.", nameof(drug));
        if (drug.IsBranded && !drug.Name.Contains('®')) drug.Name += "®";

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        // No company id is passed, so @company_id is not added. The company comes back through
        // OUTPUT instead.
        AddProductParameters(command, drug);
        command.Parameters.AddWithValue("@id", drug.ID);
        command.CommandText = """
            update product set
                product_name = @name,
                order_level = @order_level,
                optimum_quantity = @optimum_quantity,
                emergency_order_level = @emergency_order_level,
                groupname = @group,
                isinactive = @inactive,
                barcode = @barcode,
                defaultmarkup = @markup,
                openingbalance = @opening_balance,
                vatable = @vatable,
                vatrate = @vatrate
            output inserted.company_id
            where id = @id
            """;
        var companyResult = await command.ExecuteScalarAsync();
        // ExecuteScalarAsync yields null when the update matched no row, so null here means the id
        // does not exist.
        if (companyResult is null or DBNull) return null;

        // The same command is reused for the detail update. Clearing drops the product parameters
        // before the detail ones are added.
        command.Parameters.Clear();
        command.Parameters.AddWithValue("@id", drug.ID);
        command.Parameters.AddWithValue("@branded", drug.IsBranded);
        command.Parameters.AddWithValue("@manufacturer", (object?)drug.Manufacturer ?? DBNull.Value);
        command.Parameters.AddWithValue("@ma_holder", (object?)drug.MAHolder ?? DBNull.Value);
        command.Parameters.AddWithValue("@country", (object?)drug.CountryManufactured ?? DBNull.Value);
        command.Parameters.AddWithValue("@dosage_form", (object?)drug.DosageForm ?? DBNull.Value);
        command.CommandText = """
            update drug_product set
                is_branded = @branded,
                manufacturer = @manufacturer,
                ma_holder = @ma_holder,
                country_manufactured = @country,
                dosage_form = @dosage_form
            where product_id = @id
            """;
        await command.ExecuteNonQueryAsync();

        // Child lists are replaced wholesale: existing ingredient and class rows for this id are
        // deleted, then the DTO's current lists are inserted. An empty list leaves no rows.
        command.CommandText = """
            delete from drug_active_ingredients where drug_product_id = @id;
            delete from drug_product_class where drug_product_id = @id
            """;
        await command.ExecuteNonQueryAsync();
        await InsertIngredientRowsAsync(drug.ID, drug.ActiveIngredients, connection, transaction);
        await InsertClassRowsAsync(drug.ID, drug.Classes, connection, transaction);

        return Convert.ToInt32(companyResult);
    }

    /// <summary>
    /// Looks up the company id first, so a missing product returns null without deleting anything.
    /// Otherwise it deletes the class and ingredient rows, then drug_product, then product, which
    /// is the reverse of the insert order. It returns the company id read beforehand.
    /// </summary>
    public async Task<int?> DeleteAsync(int drugProductId, SqlConnection connection, SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        int? companyId = await GetCompanyIdAsync(drugProductId, connection, transaction);
        if (!companyId.HasValue) return null;

        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", drugProductId);
        command.CommandText = """
            delete from drug_product_class where drug_product_id = @id;
            delete from drug_active_ingredients where drug_product_id = @id;
            delete from drug_product where product_id = @id;
            delete from product where id = @id
            """;
        await command.ExecuteNonQueryAsync();
        return companyId.Value;
    }

    /// <summary>
    /// Returns null when no joined row has this id. Runs without assigning a transaction to the
    /// command.
    /// </summary>
    public async Task<DrugProductDTO?> RetrieveAsync(int drugProductId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@id", drugProductId);
        command.CommandText = SelectDrugProductSql + " where a.id = @id";
        await using var reader = await command.ExecuteReaderAsync();
        if (!await reader.ReadAsync()) return null;

        var drug = MapDrugProduct(reader);
        // Closing the reader frees the connection so LoadChildrenAsync can run its queries on this
        // same command.
        await reader.CloseAsync();
        await LoadChildrenAsync(drug, command);
        return drug;
    }

    /// <summary>
    /// Loads all drug products for one company. Every row is mapped before any children are loaded,
    /// because the main reader must close first. Each drug then costs two more queries, so 50 drugs
    /// means 101 queries in all. Returns an empty list when none match.
    /// </summary>
    public async Task<IReadOnlyList<DrugProductDTO>> RefreshAsync(int companyId, SqlConnection connection)
    {
        ArgumentNullException.ThrowIfNull(connection);
        await using var command = connection.CreateCommand();
        command.Parameters.AddWithValue("@company_id", companyId);
        command.CommandText = SelectDrugProductSql + " where a.company_id = @company_id";
        await using var reader = await command.ExecuteReaderAsync();
        var drugs = new List<DrugProductDTO>();
        while (await reader.ReadAsync()) drugs.Add(MapDrugProduct(reader));
        await reader.CloseAsync();

        foreach (var drug in drugs) await LoadChildrenAsync(drug, command);
        return drugs;
    }

    /// <summary>
    /// Builds a DTO from the current joined row by column name. Null stock levels fall back to
    /// fixed values: order_level to 10, optimum_quantity to 20 and emergency_order_level to 2. Null
    /// flags read as false and null markup or VAT rate as 0. Null text reads as an empty string,
    /// except barcode, which stays null. id, product_name, userass, created and is_branded are read
    /// without null checks. Child lists are not filled here.
    /// </summary>
    private static DrugProductDTO MapDrugProduct(SqlDataReader reader) =>
        new()
        {
            Name = reader.GetString("product_name"),
            AssociatedUser = reader.GetInt32("userass"),
            Group = reader["groupname"] is DBNull ? string.Empty : reader.GetString("groupname"),
            OrderLevel = reader["order_level"] is DBNull ? 10M : reader.GetDecimal("order_level"),
            OptimumQuantity = reader["optimum_quantity"] is DBNull ? 20M : reader.GetDecimal("optimum_quantity"),
            EmergencyOrderLevel = reader["emergency_order_level"] is DBNull ? 2M : reader.GetDecimal("emergency_order_level"),
            IsInactive = reader["isinactive"] is not DBNull && reader.GetBoolean("isinactive"),
            Created = reader.GetDateTime("created"),
            DefaultMarkUpPercent = reader["defaultmarkup"] is DBNull ? 0 : reader.GetDecimal("defaultmarkup"),
            Barcode = reader["barcode"] is DBNull ? null : reader.GetString("barcode"),
            Vatable = reader["vatable"] is not DBNull && reader.GetBoolean("vatable"),
            VatRate = reader["vatrate"] is DBNull ? 0 : reader.GetDecimal("vatrate"),
            ID = reader.GetInt32("id"),
            IsBranded = reader.GetBoolean("is_branded"),
            Manufacturer = reader["manufacturer"] is DBNull ? string.Empty : reader.GetString("manufacturer"),
            MAHolder = reader["ma_holder"] is DBNull ? string.Empty : reader.GetString("ma_holder"),
            CountryManufactured = reader["country_manufactured"] is DBNull ? string.Empty : reader.GetString("country_manufactured"),
            DosageForm = reader["dosage_form"] is DBNull ? string.Empty : reader.GetString("dosage_form")
        };

    private static void AddProductParameters(SqlCommand command, DrugProductDTO drug, int? companyId = null)
    {
        if (companyId.HasValue) command.Parameters.AddWithValue("@company_id", companyId.Value);
        command.Parameters.AddWithValue("@name", drug.Name);
        command.Parameters.AddWithValue("@order_level", drug.OrderLevel);
        command.Parameters.AddWithValue("@optimum_quantity", drug.OptimumQuantity);
        command.Parameters.AddWithValue("@emergency_order_level", drug.EmergencyOrderLevel);
        command.Parameters.AddWithValue("@group", (object?)drug.Group ?? DBNull.Value);
        command.Parameters.AddWithValue("@inactive", drug.IsInactive);
        command.Parameters.AddWithValue("@userass", drug.AssociatedUser);
        command.Parameters.AddWithValue("@opening_balance", drug.OpeningBalance);
        command.Parameters.AddWithValue("@barcode", (object?)drug.Barcode ?? DBNull.Value);
        command.Parameters.AddWithValue("@markup", drug.DefaultMarkUpPercent);
        command.Parameters.AddWithValue("@vatable", drug.Vatable);
        command.Parameters.AddWithValue("@vatrate", drug.VatRate);
    }

    /// <summary>
    /// Inserts the drug_product row keyed by the new product id, then the ingredient and class
    /// rows. Null text fields are written as SQL NULL.
    /// </summary>
    private static async Task InsertDetailRowsAsync(DrugProductDTO drug, SqlConnection connection, SqlTransaction transaction)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", drug.ID);
        command.Parameters.AddWithValue("@branded", drug.IsBranded);
        command.Parameters.AddWithValue("@manufacturer", (object?)drug.Manufacturer ?? DBNull.Value);
        command.Parameters.AddWithValue("@ma_holder", (object?)drug.MAHolder ?? DBNull.Value);
        command.Parameters.AddWithValue("@country", (object?)drug.CountryManufactured ?? DBNull.Value);
        command.Parameters.AddWithValue("@dosage_form", (object?)drug.DosageForm ?? DBNull.Value);
        command.CommandText = """
            insert into drug_product
                (product_id, is_branded, manufacturer, ma_holder, country_manufactured, dosage_form)
            values
                (@id, @branded, @manufacturer, @ma_holder, @country, @dosage_form)
            """;
        await command.ExecuteNonQueryAsync();
        await InsertIngredientRowsAsync(drug.ID, drug.ActiveIngredients, connection, transaction);
        await InsertClassRowsAsync(drug.ID, drug.Classes, connection, transaction);
    }

    private static async Task InsertIngredientRowsAsync(
        int drugProductId,
        IEnumerable<int> activeIngredientIds,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = """
            insert into drug_active_ingredients
                (drug_id, drug_product_id, amount_per_unit)
            values
                (@drug_id, @id, @amount)
            """;
        // The parameter is typed explicitly because its value is only set inside the loop.
        SqlParameter ingredientId = command.Parameters.Add("@drug_id", SqlDbType.Int);
        command.Parameters.AddWithValue("@id", drugProductId);
        command.Parameters.AddWithValue("@amount", DBNull.Value);
        foreach (int activeIngredientId in activeIngredientIds)
        {
            ingredientId.Value = activeIngredientId;
            await command.ExecuteNonQueryAsync();
        }
    }

    /// <summary>
    /// Uses the same per-item pattern for class names: one insert per string, and nothing for an
    /// empty sequence.
    /// </summary>
    private static async Task InsertClassRowsAsync(
        int drugProductId,
        IEnumerable<string> classes,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = "insert into drug_product_class (drug_product_id, class) values (@id, @class)";
        command.Parameters.AddWithValue("@id", drugProductId);
        SqlParameter className = command.Parameters.Add("@class", SqlDbType.VarChar);
        foreach (string itemClass in classes)
        {
            className.Value = itemClass;
            await command.ExecuteNonQueryAsync();
        }
    }

    private static async Task LoadChildrenAsync(DrugProductDTO drug, SqlCommand command)
    {
        command.Parameters.Clear();
        command.Parameters.AddWithValue("@id", drug.ID);

        command.CommandText = "select drug_id, amount_per_unit from drug_active_ingredients where drug_product_id = @id";
        // The using block disposes the ingredient reader before the class query runs, because
        // without MARS the connection cannot run another command while a reader is open.
        await using (var ingredientReader = await command.ExecuteReaderAsync())
            while (await ingredientReader.ReadAsync()) drug.ActiveIngredients.Add(ingredientReader.GetInt32("drug_id"));

        command.CommandText = "select class from drug_product_class where drug_product_id = @id";
        await using var classReader = await command.ExecuteReaderAsync();
        while (await classReader.ReadAsync()) drug.Classes.Add(classReader.GetString("class"));
    }

    /// <summary>
    /// Returns null when no product row has the id or when its company_id is NULL. Runs inside the
    /// caller's transaction.
    /// </summary>
    private static async Task<int?> GetCompanyIdAsync(int drugProductId, SqlConnection connection, SqlTransaction transaction)
    {
        await using var command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", drugProductId);
        command.CommandText = "select company_id from product where id = @id";
        object? result = await command.ExecuteScalarAsync();
        return result is null or DBNull ? null : Convert.ToInt32(result);
    }
}
