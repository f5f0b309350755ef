/*
 * Declares an asynchronous operation that marks a transaction of type T as credit for a session
 * ID.
 */
using ZaldeTro.Dranerel.Base;
using System.Threading.Tasks;

namespace ZaldeTro.Dranerel.DataAccess.Abstractions
{
    public interface ICreditable<T>
    {
        Task<FensatixResponse> MarkAsCreditAsync(T transaction, int sessionId);
    }
}
