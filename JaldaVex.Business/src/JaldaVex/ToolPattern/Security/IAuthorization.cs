/*
 * Permission checks by a single permission name or by a resource and action pair, plus a list of
 * the current roles.
 */
using System.Collections.Generic;


namespace JaldaVex.ToolPattern.Security
{
    public interface IAuthorization
    {
        bool Authorize(string permission);
        bool Authorize(string resource, string action);
        List<string> CurrentRoles();
    }
}
