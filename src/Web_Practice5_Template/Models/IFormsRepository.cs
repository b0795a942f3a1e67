using System.Web;

namespace Web_Practice5_Template.Models
{
    interface IFormsRepository
    {
        //add new User
        User AddNewUser(User u);

        //login
        User Login(User u);
    }
}
