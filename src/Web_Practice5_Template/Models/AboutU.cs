/*
 * Holds one profile entry: an integer Id plus string fields for name, qualification, rank,
 * contact, description and picture, with no behavior.
 */
namespace Web_Practice5_Template.Models
{
    public class AboutU
    {
        public int Id { get; set; }
        public string name { get; set; }
        public string qualification { get; set; }
        public string rank { get; set; }
        public string contact { get; set; }
        public string description { get; set; }
        public string picture { get; set; }
    }
}
