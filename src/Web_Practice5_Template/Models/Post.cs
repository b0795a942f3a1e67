/*
 * Holds one post: title, description, a picture string, and a userId that may be null.
 */
using System;

namespace Web_Practice5_Template.Models
{
    public class Post
    {
        public int Id { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string picture { get; set; }
        public Nullable<int> userId { get; set; }
    }
}
