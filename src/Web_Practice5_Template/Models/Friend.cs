/*
 * Links two nullable ids, myId and friendId, and adds a navigation property to one User.
 */
using System;

namespace Web_Practice5_Template.Models
{
    public class Friend
    {
        public int Id { get; set; }
        public Nullable<int> myId { get; set; }
        public Nullable<int> friendId { get; set; }
        public virtual User User { get; set; }
    }
}
