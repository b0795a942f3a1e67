/*
 * Holds one comment on a post; postId and userId are required integers.
 */
namespace Web_Practice5_Template.Models
{
    public class PostComment
    {
        public int Id { get; set; }
        public int postId { get; set; }
        public int userId { get; set; }
        public string comments { get; set; }
    }
}
