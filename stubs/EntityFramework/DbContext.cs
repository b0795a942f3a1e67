// Stand-in for Entity Framework 6 and the SQL Server database behind it. No EF6 provider
// for a database that runs on these machines is to be had, so this keeps each table in a
// file under App_Data (|DataDirectory|) and holds only the members that the site calls.
using System.Collections.Generic;
using System.Linq;

namespace System.Data.Entity
{
    public class DbContext
    {
        readonly List<ITable> tables = new List<ITable>();

        public DbContext(string nameOrConnectionString)
        {
            foreach (var p in GetType().GetProperties())
                if (p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>))
                {
                    var table = (ITable)Activator.CreateInstance(p.PropertyType, true);
                    tables.Add(table);
                    p.SetValue(this, table);
                }
        }

        // Applies the Adds and Removes, then writes back each table this context has read.
        public virtual int SaveChanges()
        {
            // Edited rows are written but not counted, unlike EF6's result.
            return tables.Sum(t => t.Save());
        }
    }
}
