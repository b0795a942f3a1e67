/*
 * Declares an internal interface that has no members.
 */
namespace Web_Practice5_Template.Models
{
    interface IAdminRepository
    {
    }
}
