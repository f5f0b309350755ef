/*
 * Reads and writes rows of the product table over a caller-supplied SqlConnection, mapping them to
 * and from ProductDTO. Every write method requires a SqlTransaction and runs its command inside
 * it, so committing or rolling back is left to the caller; read methods take an optional
 * transaction. Inserts and updates share one parameter builder, and the insert path adds the
 * company id only there. All reads use the same column list joined to the person table, and
 * ReadProduct turns each row into a DTO by column position.
 */
using ZaldeTro.Dranerel.dto.InventoryManagement;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Globalization;

namespace ZaldeTro.Dranerel.SqlDataAccess.Core.Inventory;

public sealed class ProductSqlStore
{
    private const string SelectProductSql = """
        select a.id, product_name, order_level, optimum_quantity, emergency_order_level,
               groupname, a.isinactive, a.created, a.userass, defaultmarkup, barcode,
               concat(b.firstname, ' ', b.othernames) as userassname, vatable, vatrate
        from product a
        inner join person b on a.userass = b.id
        """;

    /// <summary>
    /// Inserts one product for the given company and writes the database-assigned ID and creation
    /// time back onto the same DTO. A blank or whitespace-only name is rejected before any SQL
    /// runs.
    /// </summary>
    public async Task InsertAsync(
        ProductDTO product,
        int companyId,
        bool preserveCreated,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(product);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        if (string.IsNullOrWhiteSpace(product.Name))
        {
            throw new ArgumentException("Invalid Name!", nameof(product));
        }

        await using SqlCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        // Passing companyId here makes AddWriteParameters add @company_id. The update path leaves
        // it out so an update never moves a product to another company.
        AddWriteParameters(command, product, companyId);

        // When preserveCreated is false, the created column is left out of the insert and its
        // value comes from the database. When true, the DTO's own Created value is stored, for
        // example when copying an existing product.
        if (preserveCreated is false)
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
            command.Parameters.AddWithValue("@created", product.Created);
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

        // The OUTPUT clause returns the new row as a result set, so the reader has one row with id
        // at ordinal 0 and created at ordinal 1.
        await using SqlDataReader reader = await command.ExecuteReaderAsync();
        if (await reader.ReadAsync() is false)
        {
            throw new InvalidOperationException("The product insert did not return an ID and creation timestamp.");
        }

        product.ID = reader.GetInt32(0);
        product.Created = reader.GetDateTime(1);
    }

    /// <summary>
    /// Updates every writable column of the product with the DTO's ID and returns that row's
    /// company_id. It returns null when no row has that ID, because OUTPUT then yields no row and
    /// ExecuteScalarAsync returns null.
    /// </summary>
    public async Task<int?> UpdateAsync(
        ProductDTO product,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(product);
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        // Only zero is rejected here; a negative or unknown ID passes this check and ends with a
        // null result.
        if (product.ID == 0)
        {
            throw new ArgumentException("A valid ID is required.", nameof(product));
        }

        await using SqlCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        AddWriteParameters(command, product);
        command.Parameters.AddWithValue("@id", product.ID);
        command.CommandText = """
            update product set
                product_name = @name,
                order_level = @order_level,
                optimum_quantity = @optimum_quantity,
                emergency_order_level = @emergency_order_level,
                groupname = @group,
                isinactive = @inactive,
                userass = @userass,
                openingbalance = @opening_balance,
                barcode = @barcode,
                defaultmarkup = @markup,
                vatable = @vatable,
                vatrate = @vatrate
            output inserted.company_id
            where id = @id
            """;

        object? companyId = await command.ExecuteScalarAsync();
        return companyId is null || companyId is DBNull
            ? null
            : Convert.ToInt32(companyId, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Deletes one product by ID and returns the company it belonged to, or null when no row
    /// matched. As in UpdateAsync, the company id comes from the OUTPUT clause and not from a
    /// separate query.
    /// </summary>
    public async Task<int?> DeleteAsync(
        int productId,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        if (productId == 0)
        {
            throw new ArgumentException("A valid ID is required.", nameof(productId));
        }

        await using SqlCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", productId);
        command.CommandText = "delete from product output deleted.company_id where id = @id";

        object? companyId = await command.ExecuteScalarAsync();
        return companyId is null || companyId is DBNull
            ? null
            : Convert.ToInt32(companyId, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Loads every product of one company, active and inactive. It returns an empty list when the
    /// company has none. The inner join drops any product whose userass has no matching person row.
    /// </summary>
    public async Task<IReadOnlyList<ProductDTO>> RefreshAsync(
        int companyId,
        SqlConnection connection,
        SqlTransaction? transaction = null)
    {
        ArgumentNullException.ThrowIfNull(connection);

        await using SqlCommand command = connection.CreateCommand();
        // A null transaction is allowed here, so the read can run on its own or join the caller's
        // open transaction.
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@company_id", companyId);
        command.CommandText = """
            select a.id, product_name, order_level, optimum_quantity, emergency_order_level,
                   groupname, a.isinactive, a.created, a.userass, defaultmarkup, barcode,
                   concat(b.firstname, ' ', b.othernames) as userassname, vatable, vatrate
            from product a
            inner join person b on a.userass = b.id where a.company_id = @company_id
            """;

        var products = new List<ProductDTO>();
        await using SqlDataReader reader = await command.ExecuteReaderAsync();
        while (await reader.ReadAsync())
        {
            products.Add(ReadProduct(reader));
        }

        return products;
    }

    /// <summary>
    /// Returns the product with the given ID, or null when no row matches. That also covers a
    /// product whose associated user has no person row, because of the inner join.
    /// </summary>
    public async Task<ProductDTO?> RetrieveAsync(
        int productId,
        SqlConnection connection,
        SqlTransaction? transaction = null)
    {
        ArgumentNullException.ThrowIfNull(connection);

        await using SqlCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", productId);
        command.CommandText = """
            select a.id, product_name, order_level, optimum_quantity, emergency_order_level,
                   groupname, a.isinactive, a.created, a.userass, defaultmarkup, barcode,
                   concat(b.firstname, ' ', b.othernames) as userassname, vatable, vatrate
            from product a
            inner join person b on a.userass = b.id where a.id = @id
            """;

        await using SqlDataReader reader = await command.ExecuteReaderAsync();
        return await reader.ReadAsync() ? ReadProduct(reader) : null;
    }

    /// <summary>
    /// Searches product names by substring across all companies, since no company filter is
    /// applied. Any % or _ inside query keeps its LIKE meaning. A null query concatenates to "%%",
    /// which matches every row with a non-null name.
    /// </summary>
    public async Task<IReadOnlyList<ProductDTO>> FindByNameAsync(
        string query,
        SqlConnection connection,
        SqlTransaction? transaction = null)
    {
        ArgumentNullException.ThrowIfNull(connection);

        await using SqlCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@query", "%" + query + "%");
        command.CommandText = """
            select a.id, product_name, order_level, optimum_quantity, emergency_order_level,
                   groupname, a.isinactive, a.created, a.userass, defaultmarkup, barcode,
                   concat(b.firstname, ' ', b.othernames) as userassname, vatable, vatrate
            from product a
            inner join person b on a.userass = b.id where a.product_name like @query
            """;

        var products = new List<ProductDTO>();
        await using SqlDataReader reader = await command.ExecuteReaderAsync();
        while (await reader.ReadAsync())
        {
            products.Add(ReadProduct(reader));
        }

        return products;
    }

    /// <summary>
    /// Sets only the inactive flag. It returns true when exactly one row changed and false when the
    /// ID does not exist, so callers can tell a missing product from a successful toggle.
    /// </summary>
    public async Task<bool> SetInactiveAsync(
        int productId,
        bool isInactive,
        SqlConnection connection,
        SqlTransaction transaction)
    {
        ArgumentNullException.ThrowIfNull(connection);
        ArgumentNullException.ThrowIfNull(transaction);

        await using SqlCommand command = connection.CreateCommand();
        command.Transaction = transaction;
        command.Parameters.AddWithValue("@id", productId);
        command.Parameters.AddWithValue("@inactive", isInactive);
        command.CommandText = "update product set isinactive = @inactive where id = @id";

        int affected = await command.ExecuteNonQueryAsync();
        return affected == 1;
    }

    /// <summary>
    /// Adds the parameters shared by insert and update. The names here must match the @
    /// placeholders in both SQL texts. company_id is added only when a value is given, which only
    /// InsertAsync does.
    /// </summary>
    private static void AddWriteParameters(
        SqlCommand command,
        ProductDTO product,
        int? companyId = null)
    {
        if (companyId.HasValue)
        {
            command.Parameters.AddWithValue("@company_id", companyId.Value);
        }

        command.Parameters.AddWithValue("@name", product.Name);
        command.Parameters.AddWithValue("@order_level", product.OrderLevel);
        command.Parameters.AddWithValue("@optimum_quantity", product.OptimumQuantity);
        command.Parameters.AddWithValue("@emergency_order_level", product.EmergencyOrderLevel);
        // A null Group or Barcode is sent as DBNull so that SQL receives NULL. A parameter whose
        // value is plain null is treated as not supplied.
        command.Parameters.AddWithValue("@group", product.Group ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("@inactive", product.IsInactive);
        command.Parameters.AddWithValue("@userass", product.AssociatedUser);
        command.Parameters.AddWithValue("@opening_balance", product.OpeningBalance);
        command.Parameters.AddWithValue("@barcode", product.Barcode ?? (object)DBNull.Value);
        command.Parameters.AddWithValue("@markup", product.DefaultMarkUpPercent);
        command.Parameters.AddWithValue("@vatable", product.Vatable);
        command.Parameters.AddWithValue("@vatrate", product.VatRate);
    }

    /// <summary>
    /// Builds a DTO from the current reader row by ordinal, so it depends on the exact column order
    /// of the select lists above: 0 id, 1 name, 5 group, 7 created, 8 userass, 11 userassname, 13
    /// vatrate. NULL columns get fixed defaults instead of throwing: order level 10, optimum
    /// quantity 20, emergency level 2, group "Ungrouped", markup and VAT rate 0, and both flags
    /// false. Name, id, created and userass are read without NULL checks.
    /// </summary>
    private static ProductDTO ReadProduct(SqlDataReader reader)
    {
        // The constructor receives name, user id and the same group fallback. The initializer then
        // sets Group and AssociatedUser again from the same columns, so both paths give equal
        // values.
        return new ProductDTO(
            reader.GetString(1),
            reader.GetInt32(8),
            reader.IsDBNull(5) ? "Ungrouped" : reader.GetString(5),
            0)
        {
            ID = reader.GetInt32(0),
            OrderLevel = reader.IsDBNull(2) ? 10 : reader.GetDecimal(2),
            OptimumQuantity = reader.IsDBNull(3) ? 20 : reader.GetDecimal(3),
            EmergencyOrderLevel = reader.IsDBNull(4) ? 2 : reader.GetDecimal(4),
            Group = reader.IsDBNull(5) ? "Ungrouped" : reader.GetString(5),
            IsInactive = reader.IsDBNull(6) is false && reader.GetBoolean(6),
            Created = reader.GetDateTime(7),
            AssociatedUser = reader.GetInt32(8),
            DefaultMarkUpPercent = reader.IsDBNull(9) ? 0 : reader.GetDecimal(9),
            Barcode = reader.IsDBNull(10) ? null : reader.GetString(10),
            AssociatedUserName = reader.IsDBNull(11) ? string.Empty : reader.GetString(11),
            Vatable = reader.IsDBNull(12) is false && reader.GetBoolean(12),
            VatRate = reader.IsDBNull(13) ? 0 : reader.GetDecimal(13)
        };
    }
}
