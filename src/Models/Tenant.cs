/*
 * Result of the tenant lookup in GetTenantNameAsync; all fields stay null when the lookup fails.
 */
namespace JalbeNex.app.Models
{
    public class Tenant
    {
        public string Id { get; set; }
        public string UserEmail { get; set; }
        public string TenantName { get; set; }
    }
}
