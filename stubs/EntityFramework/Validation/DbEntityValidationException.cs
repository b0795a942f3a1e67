// Stand-in for Entity Framework 6's validation exception: AdminControlController names its namespace.
namespace System.Data.Entity.Validation
{
    /// <summary>
    /// This has no EntityValidationErrors, unlike EF6's class.
    /// </summary>
    public class DbEntityValidationException : Exception
    {
    }
}
