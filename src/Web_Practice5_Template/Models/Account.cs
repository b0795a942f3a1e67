/*
 * Holds one bank account row. AccountNo is its [Key], which numbers new accounts on save. userId
 * links the account to a user and may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Web_Practice5_Template.Models
{
    public class Account
    {
        [Key]
        public int AccountNo { get; set; }
        public Nullable<int> userId { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public string phoneNo { get; set; }
        public Nullable<int> amount { get; set; }
        public string accountType { get; set; }
    }
}
