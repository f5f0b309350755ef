using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.Base
{
    public interface IInactivate
    {
        /// <summary>
        /// Determines if the object should be used for transactions.
        /// Value should be set to true if object is inactive
        /// Preferably, any unused object should be inactivated to improve query performances
        /// </summary>
        bool IsInactive { get; set; }

        /// <summary>
        /// Equals the opposite of IsInactive.
        /// An example of a common use of this property is in combination with data bindings
        /// </summary>
        bool Active { get; }

        /// <summary>
        /// Both return a Task; callers must await it to know the change has finished.
        /// </summary>
        Task ActivateAsync(string queryString);
        Task InActivateAsync(string queryString);
    }
}
