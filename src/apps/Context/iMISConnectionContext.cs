/*
 * Separate EF Core context whose only table set is VirtualPD, configured through its own options.
 */
using apps.Models;
using Microsoft.EntityFrameworkCore;

namespace apps.Context
{
    public class iMISConnectionContext : DbContext
    {
        public iMISConnectionContext(DbContextOptions<iMISConnectionContext> options) : base(options) { }

        public DbSet<VirtualPD> VirtualPD { get; set; }
    }
}
