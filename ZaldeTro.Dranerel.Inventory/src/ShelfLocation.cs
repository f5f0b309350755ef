/*
 * A named shelf that can sit under a parent shelf, holding both a parent reference and a separate
 * parent ID. Equality, hashing and the operators compare only ID, so renamed copies of one shelf
 * still count as equal.
 */
namespace ZaldeTro.Dranerel.Inventory;
using System;
using ZaldeTro.Dranerel.Base;

[Serializable]
public class ShelfLocation : NamedBusinessObject, IInactivate, IEquatable<ShelfLocation>
{
	private ShelfLocation parentShelf;

	public ShelfLocation? ParentShelf
	{
		get { return parentShelf; }
		set { SetProperty(value, ref parentShelf, "ParentShelf"); }
	}

	private int parentShelfID;

	public ShelfLocation(string shelfName, int user, int _parentShelfID = 0, ShelfLocation _parentShelf = null)
	{
		name = shelfName;
		associatedUser = user;
		parentShelfID = _parentShelfID;
		parentShelf = _parentShelf;
	}

	public bool Equals(ShelfLocation? other)
	{
		if (other == null) return false;
		if (ID == other.ID) return true;
		return false;
	}

	public override bool Equals(object? obj)
	{
		if (obj is not ShelfLocation other) return false;
		if (ID == other.ID) return true;
		return false;
	}

	public override int GetHashCode()
	{
		return ID.GetHashCode();
	}

	/// <summary>
	/// Null-safe through object.Equals: two nulls are equal, and one null on its own is unequal.
	/// </summary>
	public static bool operator ==(ShelfLocation left, ShelfLocation right)
	{
		return object.Equals(left, right);
	}

	public static bool operator !=(ShelfLocation left, ShelfLocation right)
	{
		return !object.Equals(left, right);
	}

	public ShelfLocation ShallowCopy()
	{
		return (ShelfLocation)MemberwiseClone();
	}

	/// <summary>
	/// This gives the same result as ShallowCopy, because the clone keeps the very same parent
	/// shelf object.
	/// </summary>
	public ShelfLocation DeepCopy()
	{
		ShelfLocation other = (ShelfLocation)MemberwiseClone();

		return other;
	}
}
