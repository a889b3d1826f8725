using System;

namespace Basket
{
    /// <summary>
    /// The caller's user and company, read from the request's UserId and CompanyId headers.
    /// </summary>
    public interface IUserContext
    {
        Guid UserId { get; set; }
        int CompanyId { get; set; }
        bool IsAvailable { get; }
    }
}
