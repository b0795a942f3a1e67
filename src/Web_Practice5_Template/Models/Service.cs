/*
 * Holds one service the bank shows: name, description and picture string.
 */
namespace Web_Practice5_Template.Models
{
    public class Service
    {
        public int Id { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string picture { get; set; }
    }
}
