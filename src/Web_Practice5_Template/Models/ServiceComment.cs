/*
 * Stores comment text against a required service id and user id, each with a navigation property
 * to its entity.
 */
namespace Web_Practice5_Template.Models
{
    public class ServiceComment
    {
        public int Id { get; set; }
        public int serviceId { get; set; }
        public int userId { get; set; }
        public string comments { get; set; }
        public virtual Service Service { get; set; }
        public virtual User User { get; set; }
    }
}
