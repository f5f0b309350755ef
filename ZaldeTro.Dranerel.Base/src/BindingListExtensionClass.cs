/*
 * Extension helpers that replace or refresh a BindingList item found by IndexOf.
 */
using System.ComponentModel;

namespace ZaldeTro.Dranerel.Base;
public static class BindingListExtensionClass
{
    public static bool Replace<T>(this BindingList<T> list, T objectToRemove, T objectToInsert)
    {
        // An absent item gives -1, which makes Insert throw; otherwise the new item takes the old
        // one's slot.
        int x = list.IndexOf(objectToRemove);
        _ = list.Remove(objectToRemove);
        list.Insert(x, objectToInsert);
        return true;
    }

    public static bool ResetItem<T>(this BindingList<T> list, T item)
    {
        int x = list.IndexOf(item);
        list.ResetItem(x);
        return true;
    }
}
