// Stand-in for Entity Framework 6's DbSet: a table read from App_Data/<entity>.xml when first
// used. Add and Remove take effect at SaveChanges, which numbers added rows by their key.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace System.Data.Entity
{
    interface ITable
    {
        IQueryable Rows();
        int Save();
    }

    public class DbSet<TEntity> : IOrderedQueryable<TEntity>, ITable where TEntity : class
    {
        static readonly object fileLock = new object();
        readonly List<TEntity> added = new List<TEntity>(), removed = new List<TEntity>();
        List<TEntity> rows;

        internal DbSet() { }

        public TEntity Add(TEntity entity) { added.Add(entity); return entity; }

        /// <summary>
        /// EF6 throws for an entity its context does not track, but this stub queues any object.
        /// </summary>
        public TEntity Remove(TEntity entity) { removed.Add(entity); return entity; }

        static string FilePath
        {
            get
            {
                string folder = AppDomain.CurrentDomain.GetData("DataDirectory") as string
                    ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
                Directory.CreateDirectory(folder);
                return Path.Combine(folder, typeof(TEntity).Name + ".xml");
            }
        }

        /// <summary>
        /// Reads the file once per set and keeps the rows, whereas EF6 queries the database on each
        /// enumeration. So rows saved by other contexts after this read are not seen here and are
        /// overwritten at Save.
        /// </summary>
        List<TEntity> Load()
        {
            if (rows == null)
                lock (fileLock)
                {
                    if (!File.Exists(FilePath)) return rows = new List<TEntity>();
                    using (var stream = File.OpenRead(FilePath))
                        rows = (List<TEntity>)new DataContractSerializer(typeof(List<TEntity>)).ReadObject(stream);
                }
            return rows;
        }

        IQueryable ITable.Rows() { return Load().AsQueryable(); }

        int ITable.Save()
        {
            if (rows == null && added.Count == 0 && removed.Count == 0) return 0;
            var key = typeof(TEntity).GetProperties().FirstOrDefault(p => p.IsDefined(typeof(KeyAttribute), true))
                ?? typeof(TEntity).GetProperty("Id");
            int changes = added.Count + removed.Count;
            foreach (var entity in added)
            {
                // The new key is the highest existing key plus one, so deleting the top row lets
                // its number be handed out again, unlike a SQL Server identity column.
                key.SetValue(entity, Load().Select(r => (int)key.GetValue(r)).DefaultIfEmpty(0).Max() + 1);
                rows.Add(entity);
            }
            rows = Load().Except(removed).ToList();
            added.Clear();
            removed.Clear();
            lock (fileLock)
                using (var stream = File.Create(FilePath))
                    new DataContractSerializer(typeof(List<TEntity>)).WriteObject(stream, rows);
            return changes;
        }

        public Type ElementType { get { return typeof(TEntity); } }
        public Expression Expression { get { return Expression.Constant(this); } }
        public IQueryProvider Provider { get { return new SqlQueryProvider(); } }
        public IEnumerator<TEntity> GetEnumerator() { return Load().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    // Runs a query as LINQ over the rows, with string Equals and Contains comparing as the
    // SQL Server database did: letter case ignored, and a null on either side no match.
    class SqlQueryProvider : ExpressionVisitor, IQueryProvider
    {
        class Query<T> : IOrderedQueryable<T>
        {
            readonly SqlQueryProvider provider;
            public Query(SqlQueryProvider provider, Expression expression) { this.provider = provider; Expression = expression; }
            public Type ElementType { get { return typeof(T); } }
            public Expression Expression { get; }
            public IQueryProvider Provider { get { return provider; } }
            public IEnumerator<T> GetEnumerator() { return provider.Execute<IEnumerable<T>>(Expression).GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }

        public IQueryable<T> CreateQuery<T>(Expression expression) { return new Query<T>(this, expression); }

        public IQueryable CreateQuery(Expression expression)
        {
            var type = typeof(Query<>).MakeGenericType(expression.Type.GetGenericArguments().Last());
            return (IQueryable)Activator.CreateInstance(type, this, expression);
        }

        public T Execute<T>(Expression expression) { return Expression.Lambda<Func<T>>(Visit(expression)).Compile()(); }

        public object Execute(Expression expression) { return Expression.Lambda(Visit(expression)).Compile().DynamicInvoke(); }

        protected override Expression VisitConstant(ConstantExpression node)
        {
            var table = node.Value as ITable;
            return table == null ? node : Expression.Constant(table.Rows());
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            if (node.Method.DeclaringType == typeof(string) && node.Object != null && node.Arguments.Count == 1
                && node.Arguments[0].Type == typeof(string) && (node.Method.Name == "Equals" || node.Method.Name == "Contains"))
                return Expression.Call(GetType().GetMethod(node.Method.Name == "Equals" ? "SqlEquals" : "SqlContains"),
                    Visit(node.Object), Visit(node.Arguments[0]));
            return base.VisitMethodCall(node);
        }

        public static bool SqlEquals(string value, string other)
        {
            return value != null && other != null && string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }

        public static bool SqlContains(string value, string other)
        {
            return value != null && other != null && value.IndexOf(other, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
