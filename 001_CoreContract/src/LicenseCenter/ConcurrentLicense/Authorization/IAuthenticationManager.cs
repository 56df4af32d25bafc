/*
 * Declares an asynchronous login with email and password, and a token refresh that returns a
 * string result.
 */
using Core.Contract.LicenseCenter.ConcurrentLicense.Response;
using System.Threading.Tasks;

namespace Core.Contract.LicenseCenter.ConcurrentLicense.Authorization
{
    public interface IAuthenticationManager
    {
        Task<IResultBase> Login(string email, string password);

        Task<IResult<string>> TryRefreshToken();
    }
}
