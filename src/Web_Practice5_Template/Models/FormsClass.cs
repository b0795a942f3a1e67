/*
 * Registers and logs in users through one My_DatabaseEntities context held in a field; both
 * methods treat the exception First throws on no match as the not-found case.
 */
using System;
using System.Linq;
using System.Web;

namespace Web_Practice5_Template.Models
{
    public class FormsClass : IFormsRepository
    {
        My_DatabaseEntities ent = new My_DatabaseEntities();

        //add new User
        public User AddNewUser(User u)
        {
            User c = new User();
            try
            {
                // A match on email or user name counts as a duplicate and returns null; no match
                // makes First throw, and the catch then adds and saves u.
                c = ent.Users.First(x => x.email.Equals(u.email) || x.uname.Equals(u.uname));
                return null;
            }
            catch (Exception)
            {
                ent.Users.Add(u);
                ent.SaveChanges();
                return c;
            }
        }

        public User Login(User u)
        {
            try
            {
                User c = ent.Users.First(x => x.email.Equals(u.email) && x.password.Equals(u.password));
                return c;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
