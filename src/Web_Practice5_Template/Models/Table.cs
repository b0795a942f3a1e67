/*
 * Pairs two nullable ids, myId and friendId, with no navigation properties.
 */
using System;

namespace Web_Practice5_Template.Models
{
    public class Table
    {
        public int Id { get; set; }
        public Nullable<int> myId { get; set; }
        public Nullable<int> friendId { get; set; }
    }
}
