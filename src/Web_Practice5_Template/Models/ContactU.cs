/*
 * Holds one Contact Us message: sender name, email, text and a string for its attachment.
 */
namespace Web_Practice5_Template.Models
{
    public class ContactU
    {
        public int Id { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public string message { get; set; }
        public string file { get; set; }
    }
}
