/*
 * Maps between entities and DTOs by reflection: it creates the target with its parameterless
 * constructor, then copies a fixed set of public instance properties that are matched by name.
 * Both CreateAndMapToDto and CreateAndMapFromDto go through CopyCommonMonetaryMembers. For each
 * group of names, it reads the first non-null source value and writes it to the first destination
 * property that accepts it, either directly or through Convert.ChangeType. Related objects such as
 * Customer are flattened into Id and Name properties, and a flat Id or Name on the source then
 * overrides those values. No state is kept between calls.
 */
using System;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions;

public abstract class DtoMapperBase
{
    /// <summary>
    /// generic reflection utility to try to improve data transfer between entities and DTOs.
    /// </summary>
    protected static TDestination CreateAndMapToDto<TSource, TDestination>(TSource entity, string associatedUserName) where TDestination : class
    {
        if (entity == null)
        {
            return null;
        }

        // Activator.CreateInstance needs a public parameterless constructor on the target type and
        // throws rather than returning null when there is none.
        if (Activator.CreateInstance(typeof(TDestination)) is not TDestination dto)
        {
            return null;
        }

        CopyCommonMonetaryMembers(entity, dto);
        // A null user name is still written, so a writable AssociatedUserName ends up null.
        TrySetAssociatedUserName(dto, associatedUserName);
        return dto;
    }

    protected static void TrySetAssociatedUserName<TDestination>(TDestination dto, string associatedUserName)
    {
        if (dto == null)
        {
            return;
        }

        // Unlike the member copy, a null value here is written through and clears the property.
        SetFirstWritableProperty(dto, associatedUserName, "AssociatedUserName");
    }

    /// <summary>
    /// generic reflection utility to try to improve data transfer between DTOs and entities.
    /// </summary>
    protected static TEntity CreateAndMapFromDto<TSourceDto, TEntity>(TSourceDto dto) where TEntity : class
    {
        if (dto == null)
        {
            return null;
        }

        if (Activator.CreateInstance(typeof(TEntity)) is not TEntity entity)
        {
            return null;
        }

        // Copy properties from the source DTO to the new entity object.
        CopyCommonMonetaryMembers(dto, entity);
        return entity;
    }

    private static void CopyCommonMonetaryMembers(object source, object destination)
    {
        // Names are case-sensitive, which is why both spellings of the session identifier are
        // listed. Worked example for the amount group: the source has Amount null and AmountPaid
        // 12.5m, and the destination has a double Amount. The value 12.5m is converted to 12.5 and
        // written to Amount, and the other two names are not touched.
        CopyFirstReadableToFirstWritable(source, destination, new[] { "ID" }, new[] { "ID" });
        CopyFirstReadableToFirstWritable(source, destination, new[] { "Created" }, new[] { "Created" });
        CopyFirstReadableToFirstWritable(source, destination, new[] { "AssociatedUser" }, new[] { "AssociatedUser" });
        CopyFirstReadableToFirstWritable(source, destination, new[] { "TransactionDate" }, new[] { "TransactionDate" });
        CopyFirstReadableToFirstWritable(source, destination, new[] { "sessionID", "SessionId" }, new[] { "sessionID", "SessionId" });
        CopyFirstReadableToFirstWritable(source, destination, new[] { "Note" }, new[] { "Note" });
        CopyFirstReadableToFirstWritable(source, destination, new[] { "Amount", "AmountPaid", "TotalAmount" }, new[] { "Amount", "AmountPaid", "TotalAmount" });
        CopyFirstReadableToFirstWritable(source, destination, new[] { "Status" }, new[] { "Status" });
        CopyRelatedIdAndName(source, destination, "Customer", "CustomerId", "CustomerName");
        CopyRelatedIdAndName(source, destination, "Client", "ClientId", "ClientName");
        CopyRelatedIdAndName(source, destination, "Supplier", "SupplierId", "SupplierName");
        CopyRelatedIdAndName(source, destination, "CashAccount", "CashAccountId", "CashAccountName");
        CopyRelatedIdAndName(source, destination, "Location", "LocationId", "LocationName");
    }

    private static void CopyRelatedIdAndName(object source, object destination, string sourceObjectName, string idPropertyName, string namePropertyName)
    {
        // If the related object is missing, nothing is taken from it. If it exists, a null ID or
        // Name is written as null.
        var relatedObject = GetReadableValue(source, sourceObjectName);
        if (relatedObject != null)
        {
            SetFirstWritableProperty(destination, GetReadableValue(relatedObject, "ID"), idPropertyName);
            SetFirstWritableProperty(destination, GetReadableValue(relatedObject, "Name"), namePropertyName);
        }

        // Runs after the related-object copy, so a non-null flat CustomerId or CustomerName on the
        // source replaces the flattened value, while a null one leaves it in place.
        CopyFirstReadableToFirstWritable(source, destination, new[] { idPropertyName }, new[] { idPropertyName });
        CopyFirstReadableToFirstWritable(source, destination, new[] { namePropertyName }, new[] { namePropertyName });
    }

    private static void CopyFirstReadableToFirstWritable(
        object source,
        object destination,
        string[] sourcePropertyNames,
        string[] destinationPropertyNames)
    {
        var value = GetFirstReadableValue(source, sourcePropertyNames);
        // A null or missing source value skips the write entirely, so the destination keeps
        // whatever value it already had.
        if (value == null)
        {
            return;
        }

        SetFirstWritableProperty(destination, value, destinationPropertyNames);
    }

    private static object GetFirstReadableValue(object source, params string[] propertyNames)
    {
        foreach (var propertyName in propertyNames)
        {
            var value = GetReadableValue(source, propertyName);
            if (value != null)
            {
                return value;
            }
        }

        return null;
    }

    private static object GetReadableValue(object source, string propertyName)
    {
        var sourceProperty = source.GetType().GetProperty(
            propertyName,
            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

        // Returns null both for a missing or unreadable property and for a property whose value is
        // null; callers cannot tell these cases apart.
        return sourceProperty != null && sourceProperty.CanRead
            ? sourceProperty.GetValue(source)
            : null;
    }

    private static void SetFirstWritableProperty(object destination, object value, params string[] propertyNames)
    {
        foreach (var propertyName in propertyNames)
        {
            var destinationProperty = destination.GetType().GetProperty(
                propertyName,
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            // Missing or read-only names are skipped, and the next name in the list is tried.
            if (destinationProperty == null || !destinationProperty.CanWrite)
            {
                continue;
            }

            if (value == null)
            {
                destinationProperty.SetValue(destination, null);
                break;
            }

            // Values of an assignable type are stored as they are, with no conversion.
            if (destinationProperty.PropertyType.IsInstanceOfType(value))
            {
                destinationProperty.SetValue(destination, value);
                break;
            }

            try
            {
                // Convert.ChangeType works only for IConvertible values. If it fails, the
                // exception is swallowed and the loop moves to the next name. If every name fails,
                // the destination is left unchanged.
                var convertedValue = Convert.ChangeType(value, destinationProperty.PropertyType);
                destinationProperty.SetValue(destination, convertedValue);
                break;
            }
            catch
            {
                // Move to the next compatible property name when conversion is not possible.
            }
        }
    }
}
