/*
 * Describes a user row with name, email, user name, password and profile strings, plus six virtual
 * collections of related post comments, posts, service comments, accounts, histories and friends.
 */
using System.Collections.Generic;

namespace Web_Practice5_Template.Models
{
    public class User
    {
        /// <summary>
        /// Starts every collection as an empty HashSet, so a new User can take related items before
        /// saving without null checks.
        /// </summary>
        public User()
        {
            this.PostComments = new HashSet<PostComment>();
            this.Posts = new HashSet<Post>();
            this.ServiceComments = new HashSet<ServiceComment>();
            this.Accounts = new HashSet<Account>();
            this.Histories = new HashSet<History>();
            this.Friends = new HashSet<Friend>();
        }

        public int Id { get; set; }
        public string fname { get; set; }
        public string lname { get; set; }
        public string email { get; set; }
        public string uname { get; set; }
        public string password { get; set; }
        public string profile { get; set; }

        /// <summary>
        /// Virtual so the data context can load related rows lazily when first read.
        /// </summary>
        public virtual ICollection<PostComment> PostComments { get; set; }
        public virtual ICollection<Post> Posts { get; set; }
        public virtual ICollection<ServiceComment> ServiceComments { get; set; }
        public virtual ICollection<Account> Accounts { get; set; }
        public virtual ICollection<History> Histories { get; set; }
        public virtual ICollection<Friend> Friends { get; set; }
    }
}
