/*
 * Holds one entry with a nullable amount, sender and receiver account values and user id; type and
 * date are plain strings, and User navigates to the related user.
 */
using System;

namespace Web_Practice5_Template.Models
{
    public class History
    {
        public int Id { get; set; }
        public Nullable<int> amount { get; set; }
        public string type { get; set; }
        public Nullable<int> senderAccount { get; set; }
        public Nullable<int> receiverAccount { get; set; }
        public string date { get; set; }
        public Nullable<int> userId { get; set; }
        public virtual User User { get; set; }
    }
}
