using System.ComponentModel;

namespace MelveRo.NonUI_Classes;

/// <summary>
/// A list that a grid binds to when its rows are of different types sharing property names. A
/// grid bound to a plain list takes every column's property from the first row's type, so the
/// other types' rows cannot be read; here each named property is read from the row itself, and
/// the names are fixed, so an empty list binds the same columns.
/// </summary>
public class MixedBindingList(IEnumerable<string> propertyNames) : BindingList<object>, ITypedList
{
    private readonly PropertyDescriptorCollection properties = new(propertyNames.Select(name => (PropertyDescriptor)new ByName(name)).ToArray());

    public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[]? listAccessors) => properties;

    public string GetListName(PropertyDescriptor[]? listAccessors) => string.Empty;

    private sealed class ByName(string name) : PropertyDescriptor(name, null)
    {
        public override Type ComponentType => typeof(object);
        public override bool IsReadOnly => true;
        public override Type PropertyType => typeof(object);
        public override object? GetValue(object? component) => component?.GetType().GetProperty(Name)?.GetValue(component);
        public override bool CanResetValue(object component) => false;
        public override void ResetValue(object component) { }
        public override void SetValue(object? component, object? value) => throw new NotSupportedException();
        public override bool ShouldSerializeValue(object component) => false;
    }
}
