using System.ComponentModel;

namespace MelveRo.NonUI_Classes
{
    /// <summary>
    /// A list that grids can bind to, filled from any sequence.
    /// </summary>
    public class BindableCollection<T> : BindingList<T>
    {
        public BindableCollection(IEnumerable<T> items) : base(new List<T>(items))
        {
        }
    }
}
