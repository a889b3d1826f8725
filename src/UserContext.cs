/*
 * Takes the caller's user and company ids from the `UserId` and `CompanyId` request headers when
 * the object is constructed. Without an HTTP context, `IsAvailable` is false and both ids keep
 * their default values. With a context, a missing or unparsable header throws immediately. The
 * setters let callers replace the ids afterwards.
 */
using System;
using Basket.Exceptions;
using Microsoft.AspNetCore.Http;

namespace Basket
{
    public class UserContext : IUserContext
    {
        private readonly IHttpContextAccessor _httpContextAccessor;
        private Guid _userId;
        private int _companyId;
        private bool _isAvailable;
        public Guid UserId { get => _userId; set => _userId = value; }
        public int CompanyId { get => _companyId; set => _companyId = value; }
        /// <summary>
        /// False only when there was no HTTP context at construction; it never changes later.
        /// </summary>
        public bool IsAvailable => _isAvailable;

        public UserContext(IHttpContextAccessor httpContextAccessor)
        {
            if (httpContextAccessor?.HttpContext == null)
            {
                _isAvailable = false;
            }
            else
            {
                _isAvailable = true;
                _httpContextAccessor = httpContextAccessor;
                SetUserContext();

                EnsureUserIdIsNotEmpty(_userId);
                EnsureCompanyIdIsNotEmpty(_companyId);
            }
        }

        private void SetUserContext()
        {
            // A failed parse leaves `Guid.Empty` or 0, which the checks in the constructor then
            // reject.
            Guid.TryParse(_httpContextAccessor.HttpContext.Request.Headers["UserId"], out _userId);
            int.TryParse(_httpContextAccessor.HttpContext.Request.Headers["CompanyId"], out _companyId);
        }

        private void EnsureUserIdIsNotEmpty(Guid userId)
        {
            if (userId == Guid.Empty)
            {
                throw new UserIdHeaderMissingException();
            }
        }

        private void EnsureCompanyIdIsNotEmpty(int companyId)
        {
            // Zero and negative company ids are both treated as missing.
            if (companyId <= 0)
            {
                throw new CompanyIdHeaderMissingException();
            }
        }
    }
}
