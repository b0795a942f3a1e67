/*
 * Groups the site's ten tables in one context, with each DbSet property standing for one table.
 * The base call's "name=My_DatabaseEntities" names a connection string to be found in the config
 * file. Adds and Removes on the sets take effect only at SaveChanges.
 */
using System.Data.Entity;

namespace Web_Practice5_Template.Models
{
    public class My_DatabaseEntities : DbContext
    {
        public My_DatabaseEntities()
            : base("name=My_DatabaseEntities")
        {
        }

        public virtual DbSet<AboutU> AboutUs { get; set; }
        public virtual DbSet<Account> Accounts { get; set; }
        public virtual DbSet<ContactU> ContactUs { get; set; }
        public virtual DbSet<Friend> Friends { get; set; }
        public virtual DbSet<History> Histories { get; set; }
        public virtual DbSet<Post> Posts { get; set; }
        public virtual DbSet<PostComment> PostComments { get; set; }
        public virtual DbSet<Service> Services { get; set; }
        public virtual DbSet<ServiceComment> ServiceComments { get; set; }
        public virtual DbSet<User> Users { get; set; }
    }
}
