/*
 * Declares a class implementing IAdminRepository that defines no members of its own.
 */
using System.Web;

namespace Web_Practice5_Template.Models
{
    public class AdminClass : IAdminRepository
    {
    }
}
