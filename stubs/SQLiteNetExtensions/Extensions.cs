// Stand-in for SQLiteNetExtensions (not served by the registry): relationships between
// sqlite-net tables, read and written with their children. Reading always follows the
// relationships of the children too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Attributes
{
    /// <summary>
    /// Relationship properties are not columns: like [Ignore], sqlite-net leaves them out.
    /// </summary>
    public abstract class RelationshipAttribute : IgnoreAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(Type foreignType) => ForeignType = foreignType;

        public Type ForeignType { get; }
    }

    /// <summary>
    /// The related row is found by this class's [ForeignKey] to its type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ManyToOneAttribute : RelationshipAttribute
    {
    }

    /// <summary>
    /// The related rows are those whose [ForeignKey] to this class holds this row's key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OneToManyAttribute : RelationshipAttribute
    {
    }
}

namespace SQLiteNetExtensions.Extensions
{
    public static class ReadOperations
    {
        public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn) where T : new()
        {
            var list = conn.Table<T>().ToList();
            foreach (var item in list)
                GetChildren(conn, item, 0);
            return list;
        }

        private static void GetChildren(SQLiteConnection conn, object element, int depth)
        {
            if (element == null || depth > 8)
                return;
            var type = element.GetType();
            foreach (var property in type.GetProperties())
            {
                if (property.GetCustomAttribute<ManyToOneAttribute>() != null)
                {
                    var key = Relationships.ForeignKey(type, property.PropertyType).GetValue(element);
                    var related = conn.Find(key, conn.GetMapping(property.PropertyType));
                    GetChildren(conn, related, depth + 1);
                    property.SetValue(element, related);
                }
                else if (property.GetCustomAttribute<OneToManyAttribute>() != null)
                {
                    var childType = property.PropertyType.GetGenericArguments()[0];
                    var children = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(childType));
                    var mapping = conn.GetMapping(childType);
                    var column = mapping.FindColumnWithPropertyName(Relationships.ForeignKey(childType, type).Name);
                    var sql = $"select * from \"{mapping.TableName}\" where \"{column.Name}\" = ?";
                    foreach (var child in conn.Query(mapping, sql, conn.GetMapping(type).PK.GetValue(element)))
                    {
                        GetChildren(conn, child, depth + 1);
                        children.Add(child);
                    }
                    property.SetValue(element, children);
                }
            }
        }
    }

    public static class WriteOperations
    {
        /// <summary>
        /// Stores the element and its one-to-many children, each child pointing at the element.
        /// A row whose auto-increment key is 0 is new: it is inserted and gets a new key.
        /// Many-to-one relations only set the foreign key; the related row is not written.
        /// </summary>
        public static void InsertOrReplaceWithChildren(this SQLiteConnection conn, object element)
        {
            var type = element.GetType();
            foreach (var property in type.GetProperties().Where(p => p.GetCustomAttribute<ManyToOneAttribute>() != null))
            {
                var related = property.GetValue(element);
                if (related != null)
                    Relationships.ForeignKey(type, property.PropertyType).SetValue(element, conn.GetMapping(property.PropertyType).PK.GetValue(related));
            }
            Store(conn, element);
            var key = conn.GetMapping(type).PK.GetValue(element);
            foreach (var property in type.GetProperties().Where(p => p.GetCustomAttribute<OneToManyAttribute>() != null))
            {
                if (!(property.GetValue(element) is IEnumerable children))
                    continue;
                foreach (var child in children)
                {
                    Relationships.ForeignKey(child.GetType(), type).SetValue(child, key);
                    conn.InsertOrReplaceWithChildren(child);
                }
            }
        }

        private static void Store(SQLiteConnection conn, object element)
        {
            var mapping = conn.GetMapping(element.GetType());
            if (mapping.HasAutoIncPK && Convert.ToInt64(mapping.PK.GetValue(element)) == 0)
                conn.Insert(element);
            else
                conn.InsertOrReplace(element);
        }
    }

    internal static class Relationships
    {
        /// <summary>
        /// The property of the type marked [ForeignKey] to the other type.
        /// </summary>
        public static PropertyInfo ForeignKey(Type type, Type foreignType) =>
            type.GetProperties().First(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == foreignType);
    }
}
