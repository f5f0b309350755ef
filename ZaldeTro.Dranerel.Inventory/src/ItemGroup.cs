/*
 * A named item group that can nest under a parent group, holding both the parent reference and a
 * separate parent ID that nothing here keeps in step. Equality, hashing and the == and !=
 * operators all compare only ID, so two groups with different names but the same ID count as
 * equal.
 */
namespace ZaldeTro.Dranerel.Inventory;
using System;
using ZaldeTro.Dranerel.Base;

[Serializable]
public class ItemGroup : NamedBusinessObject, ISaleableGroup
{
	ItemGroup parentGroup;

	public ItemGroup? ParentGroup
	{
		get { return parentGroup; }
		set { SetProperty(value, ref parentGroup, "ParentGroup"); }
	}

	int parentGroupID;

	public ItemGroup(string groupName, int createdBy, int _parentGroupID = 0, ItemGroup _parentGroup = null)
	{
		name = groupName;
		associatedUser = createdBy;
		parentGroupID = _parentGroupID;
		parentGroup = _parentGroup;
	}

	/// <summary>
	/// Groups are matched only by ID, so the name and parent play no part.
	/// </summary>
	public bool Equals(ItemGroup? other)
	{
		if (other == null) return false;
		if (ID == other.ID) return true;
		return false;
	}

	public override bool Equals(Object? obj)
	{
		if (obj is not ItemGroup other) return false;
		if (ID == other.ID) return true;
		return false;
	}

	public override int GetHashCode()
	{
		return ID.GetHashCode();
	}

	/// <summary>
	/// object.Equals returns true when both sides are null and false when only one is; otherwise it
	/// uses the ID comparison.
	/// </summary>
	public static bool operator ==(ItemGroup left, ItemGroup right)
	{
		return object.Equals(left, right);
	}

	public static bool operator !=(ItemGroup left, ItemGroup right)
	{
		return !object.Equals(left, right);
	}

	public ItemGroup ShallowCopy()
	{
		return (ItemGroup)MemberwiseClone();
	}

	/// <summary>
	/// Copies only one level: the parent is cloned, but the parent's own parent is still shared
	/// with the original.
	/// </summary>
	public ItemGroup DeepCopy()
	{
		ItemGroup other = (ItemGroup)MemberwiseClone();
		other.ParentGroup = ParentGroup?.ShallowCopy();

		return other;
	}
}
