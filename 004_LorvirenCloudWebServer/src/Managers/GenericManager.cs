/*
 * Provides generic read, create, update and soft-delete operations for any BaseModel entity in the
 * LorvirenDb context. Each operation can be extended per entity by a class named
 * "<EntityName>Manager" in this namespace. When such a class has a public method with the expected
 * hook name, it is created with its parameterless constructor and invoked by reflection, and the
 * hook's return value replaces the query or entity in use. Each operation opens and disposes its
 * own context. Deletes only set IsDeleted and save, and errors are logged and rethrown.
 */
using Common;
using Common.Queryable;
using FM;
using log4net;
using Lorviren.Cloud.Models;
using Lorviren.Cloud.Web.Server.Database;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Lorviren.Cloud.Web.Server.Managers
{
    /// <summary>
    /// Every member is static; hook managers are instantiated anew for each hook call, so a before
    /// hook and its after hook never share instance state.
    /// </summary>
    public class GenericManager
    {
        /// <summary>
        /// Prefix for per-entity manager type names; Type.GetType with a name that is not
        /// assembly-qualified searches only the calling assembly and mscorlib, so manager classes
        /// must be in this assembly.
        /// </summary>
        private static string ManagerNamespace = typeof(GenericManager).Namespace;
        private static readonly ILog logger = LogManager.GetLogger(typeof(GenericManager));

        /// <summary>
        /// Scans the context's public properties for one typed as the model itself or as a generic
        /// type whose first type argument is the model (for Host, a DbSet&lt;Host&gt; property),
        /// taking the first match; throws if none matches or if its value is null.
        /// </summary>
        public static object GetDbset(Type modelType, LorvirenDb db)
        {
            var dbSetProp = db.GetType().GetProperties().Where(p => p.PropertyType == modelType || (p.PropertyType.IsGenericType && p.PropertyType.GetGenericArguments().FirstOrDefault() == modelType)).FirstOrDefault();

            if (dbSetProp == null)
            {
                throw new Exception("The type '" + modelType + "' could not be found in the database context.");
            }

            var dbSet = dbSetProp.GetValue(db);
            if (dbSet == null)
            {
                throw new Exception("The type '" + modelType + "' could not be loaded from the database context.");
            }

            return dbSet;
        }

        /// <summary>
        /// Uses DbContext.Set&lt;TEntity&gt;() directly, so it needs no matching property on the
        /// context.
        /// </summary>
        public static DbSet<TEntity> GetDbset<TEntity>(LorvirenDb db) where TEntity : BaseModel
        {
            return db.Set<TEntity>();
        }

        /// <summary>
        /// Delegates wholly to the entity manager's GetDefaultEntity, giving it the id, an
        /// unfiltered query over the set, the query strings, the context and the requesting user
        /// and company; returns null when there is no manager or no such method.
        /// </summary>
        public static TEntity GetDefaultEntity<TEntity>(int id, IEnumerable<string> expand, IEnumerable<string> query, User requestingUser, Company requestingCompany) where TEntity : BaseModel
        {
            var type = GetManagerType<TEntity>();
            var method = type?.GetMethod("GetDefaultEntity");

            if (method != null)
            {
                using (var db = new LorvirenDb())
                {
                    var dbSet = GetDbset<TEntity>(db);
                    IQueryable<TEntity> search = dbSet;

                    try
                    {
                        // Invoke binds arguments by position, so the hook must declare exactly
                        // these six parameters in this order, or Invoke throws before the hook
                        // runs.
                        var parms_Get = new object[] { id, search, query, db, requestingUser, requestingCompany };
                        var instance = Activator.CreateInstance(type);
                        return (TEntity)method.Invoke(instance, parms_Get);
                    }
                    catch (TargetInvocationException ex)
                    {
                        logger.Error(ex);
                        throw;
                    }
                }
            }

            return default(TEntity);
        }

        /// <summary>
        /// Adds an Include for each non-blank expand path, lets BeforeGetEntity replace the query,
        /// takes the first row with the given Id, then lets AfterGetEntity replace that result.
        /// Unlike the list read, soft-deleted rows are not excluded here unless a hook does so.
        /// </summary>
        public static TEntity GetEntity<TEntity>(int id, IEnumerable<string> expand, IEnumerable<string> query, User requestingUser, Company requestingCompany) where TEntity : BaseModel
        {
            using (var db = new LorvirenDb())
            {
                var dbSet = GetDbset<TEntity>(db);
                try
                {
                    IQueryable<TEntity> search = dbSet;
                    // A null expand throws NullReferenceException before any hook runs, and it is
                    // not logged, since only TargetInvocationException is caught.
                    foreach (var e in expand)
                    {
                        if (!string.IsNullOrWhiteSpace(e))
                        {
                            // Include takes a dotted navigation path string; a path that does not
                            // exist on the model fails when the query is executed.
                            search = search.Include(e);
                        }
                    }

                    //Do a BeforeGetEntity
                    var type = GetManagerType<TEntity>();
                    if (type != null)
                    {
                        var method = type.GetMethod("BeforeGetEntity");
                        if (method != null)
                        {
                            var parms = new object[] { search, query, db, requestingUser, requestingCompany };
                            var instance = Activator.CreateInstance(type);
                            search = (IQueryable<TEntity>)method.Invoke(instance, parms);
                        }
                    }

                    var existing = search.FirstOrDefault(s => s.Id == id);

                    //Do an AfterGetEntity
                    if (type != null)
                    {
                        var method = type.GetMethod("AfterGetEntity");
                        if (method != null)
                        {
                            // AfterGetEntity is invoked even when no row matched, and then
                            // receives null.
                            var parms = new object[] { existing, query, db, requestingUser, requestingCompany };
                            var instance = Activator.CreateInstance(type);
                            existing = (TEntity)method.Invoke(instance, parms);
                        }
                    }

                    return existing;
                }
                catch (TargetInvocationException ex)
                {
                    logger.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Naming convention: for entity type Host this looks for
        /// "Lorviren.Cloud.Web.Server.Managers.HostManager", and it returns null when no such type
        /// exists. HostManager has no hook methods, so for Host every GetMethod lookup finds
        /// nothing and only the generic behaviour runs.
        /// </summary>
        public static Type GetManagerType<TEntity>() where TEntity : BaseModel
        {
            var managerName = typeof(TEntity).Name + "Manager";
            return Type.GetType(ManagerNamespace + "." + managerName);
        }

        /// <summary>
        /// Prefers the manager's method with the exact argument types and otherwise falls back to
        /// GenericManager's method of that name, ignoring the argument types. A generic definition
        /// is closed over the model type, so GetEntity for Host becomes GetEntity&lt;Host&gt;.
        /// </summary>
        public static MethodInfo GetManagerMethod(Type type, string methodName, Type[] arguments)
        {
            var managerType = GetManagerType(type);
            var method = default(MethodInfo);
            if (managerType != null)
            {
                method = managerType.GetMethod(methodName, arguments);
            }
            if (method == null)
            {
                method = typeof(GenericManager).GetMethod(methodName);
            }
            if (method.IsGenericMethodDefinition)
            {
                method = method.MakeGenericMethod(type);
            }
            return method;
        }

        /// <summary>
        /// Like the overload above but matches by name alone; reflection throws
        /// AmbiguousMatchException when the searched class has more than one public method with
        /// that name.
        /// </summary>
        public static MethodInfo GetManagerMethod(Type type, string methodName)
        {
            var managerType = GetManagerType(type);
            var method = default(MethodInfo);
            if (managerType != null)
            {
                method = managerType.GetMethod(methodName);
            }
            if (method == null)
            {
                method = typeof(GenericManager).GetMethod(methodName);
            }
            if (method.IsGenericMethodDefinition)
            {
                method = method.MakeGenericMethod(type);
            }
            return method;
        }

        /// <summary>
        /// Type-based form of GetManagerType&lt;TEntity&gt;, used where only a runtime Type is at
        /// hand.
        /// </summary>
        public static Type GetManagerType(Type modelType)
        {
            var managerName = modelType.Name + "Manager";
            return Type.GetType(ManagerNamespace + "." + managerName);
        }

        /// <summary>
        /// True when any filter is a FilterValue named "IsDeleted"; a null array throws
        /// ArgumentNullException from Any.
        /// </summary>
        public static bool HasIsDeletedFilter(Filter[] filters)
        {
            return filters.Any(f => FilterHasName(f, "IsDeleted"));
        }

        public static bool IsFilterValue(Filter filter)
        {
            // IsAssignableFrom also accepts subclasses of FilterValue; any other Filter kind
            // counts as having no name or value.
            return typeof(FilterValue).IsAssignableFrom(filter.GetType());
        }

        public static bool FilterHasName(Filter filter, string name)
        {
            return IsFilterValue(filter) && ((FilterValue)filter).Name == name;
        }

        public static bool FilterHasValue(Filter filter, object value)
        {
            // Compares with Equals on the stored value, so the string "ALL" matches "ALL" but a
            // boxed bool or another type never does.
            return IsFilterValue(filter) && ((FilterValue)filter).Value.Equals(value);
        }

        /// <summary>
        /// Order of steps: hide soft-deleted rows by default, add includes, apply filters, sort,
        /// run BeforeGetEntityList, count, page, materialize, clamp the page length, run
        /// AfterGetEntityList. The result is returned as object.
        /// </summary>
        public static object GetEntityList<TEntity>(Filter[] filters, Sort[] sorts, Page page, out int total, List<string> expand, List<string> query, User requestingUser, Company requestingCompany) where TEntity : BaseModel
        {
            using (var db = new LorvirenDb())
            {
                var dbSet = GetDbset<TEntity>(db);
                try
                {
                    IQueryable<TEntity> search = dbSet;

                    // Without an IsDeleted filter only live rows are listed; with one, the
                    // caller's filter decides instead, so IsDeleted = true lists only deleted
                    // rows.
                    if (!HasIsDeletedFilter(filters))
                    {
                        search = search.Where(t => !t.IsDeleted);
                    }

                    for (var i = 0; i < expand.Count(); i++)
                    {
                        if (!string.IsNullOrWhiteSpace(expand[i]))
                        {
                            search = search.Include(expand[i]);
                        }
                    }

                    var isInFilter = search;
                    foreach (var f in filters)
                    {
                        // An IsDeleted filter with value "ALL" is not applied; it has already
                        // switched off the default exclusion above, so live and deleted rows are
                        // both returned.
                        if (!(FilterHasName(f, "IsDeleted") && FilterHasValue(f, "ALL")))
                        {
                            isInFilter = isInFilter.Filter(f);
                        }
                    }

                    if (sorts.Length > 0)
                    {
                        isInFilter = isInFilter.Sort(sorts);
                    }
                    else
                    {
                        // With no sorts given, rows are ordered by CreatedOn so pages come back in
                        // a defined order.
                        isInFilter = isInFilter.OrderBy(o => o.CreatedOn);
                    }

                    var managerType = GetManagerType<TEntity>();
                    var dbSetList = isInFilter;
                    var queryText = new List<string>();
                    // BeforeGetEntityList gets a copy of the query strings, so changes it makes to
                    // that list do not reach AfterGetEntityList, which receives the caller's
                    // original list.
                    query.ForEach(s => queryText.Add(s));

                    if (managerType != null)
                    {
                        var method = managerType.GetMethod("BeforeGetEntityList");
                        if (method != null)
                        {
                            var before = new object[] { dbSetList, queryText, db, requestingUser, requestingCompany };
                            var instance = Activator.CreateInstance(managerType);
                            dbSetList = (IQueryable<TEntity>)method.Invoke(instance, before);
                        }
                    }

                    // If BeforeGetEntityList returns null, the result is null with total 0.
                    if (dbSetList != null)
                    {
                        // Counted after filters and the before hook but before paging: 45 matching
                        // rows with a page length of 20 give total 45 and 20 returned rows.
                        total = dbSetList.Count();

                        // A null page or a page of length 0 returns every matching row.
                        if (page != null && page.Length != 0)
                        {
                            dbSetList = dbSetList.Page(page);
                        }

                        var entityList = dbSetList.ToList();

                        if (page != null)
                        {
                            // The caller's Page object is changed: with 7 matching rows and length
                            // 20, page.Length becomes 7. The comparison uses the full total, not
                            // the number of rows on this page.
                            if (total < page.Length)
                            {
                                page.Length = total;
                            }
                        }

                        //Do after get list
                        if (managerType != null)
                        {
                            var method = managerType.GetMethod("AfterGetEntityList");
                            if (method != null)
                            {
                                var after = new object[] { entityList, query, db, requestingUser, requestingCompany };
                                var instance = Activator.CreateInstance(managerType);
                                // Whatever list the after hook returns is the result, replacing
                                // the rows just loaded.
                                entityList = (List<TEntity>)method.Invoke(instance, after);
                            }
                        }

                        return entityList;
                    }

                    total = 0;
                    return null;
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Copies the incoming object's writable, non-read-only public properties onto a new
        /// instance from DbSet.Create, by name. Each copied name must exist on that instance, or
        /// GetProperty returns null and the set throws. Then BeforeCreateEntity runs, the entity is
        /// added and saved, and AfterCreateEntity runs.
        /// </summary>
        public static TEntity CreateEntity<TEntity>(object entity, List<string> expand, User requestingUser, Company requestingCompany) where TEntity : BaseModel
        {
            // Disposed in the finally block below, which gives the same lifetime as a using block.
            var db = new LorvirenDb();
            try
            {
                var dbSet = GetDbset<TEntity>(db);
                try
                {
                    var newEntity = dbSet.Create(); //Might not be the right type (could be derived type - use GetType() to be safe)

                    //Fill in newEntity
                    var properties = entity.GetType()
                        .GetProperties();
                    foreach (var property in properties)
                    {
                        // A property whose ReadOnlyAttribute reports IsReadOnly is skipped, so the
                        // new entity keeps its default value for it.
                        var isReadOnly = property.GetCustomAttribute<Lorviren.Cloud.Attributes.ReadOnlyAttribute>()?.IsReadOnly;
                        if (isReadOnly == true)
                        {
                            continue;
                        }
                        if (!property.CanWrite)
                        {
                            continue;
                        }
                        // The value is copied as is; if its type cannot be assigned to the target
                        // property, SetValue throws ArgumentException.
                        var value = property.GetValue(entity);
                        newEntity.GetType().GetProperty(property.Name).SetValue(newEntity, value);
                    }

                    //Do a BeforeCreate
                    var type = GetManagerType(typeof(TEntity));
                    if (type != null)
                    {
                        var method = type.GetMethod("BeforeCreateEntity");
                        if (method != null)
                        {
                            var parms = new object[] { newEntity, db, requestingUser, requestingCompany };
                            var instance = Activator.CreateInstance(type);
                            newEntity = (TEntity)method.Invoke(instance, parms);
                        }
                    }

                    // A BeforeCreateEntity hook that returns null stops the create before anything
                    // is added or saved.
                    if (newEntity == null)
                    {
                        throw new Exception("No entity was created. You probably don't have permission.");
                    }

                    if (newEntity != null)
                    {
                        dbSet.Add(newEntity);
                        // Nothing reaches the database before this call, so an exception from the
                        // before hook or from copying leaves no row behind.
                        db.SaveChanges();
                    }
                    else
                    {
                        throw new Exception("Failed to create model");
                    }

                    //Do an AfterCreate
                    if (type != null)
                    {
                        var method = type.GetMethod("AfterCreateEntity");
                        if (method != null)
                        {
                            var parms = new object[] { newEntity, db, requestingUser, requestingCompany };
                            var instance = Activator.CreateInstance(type);
                            // The after hook's return value, whatever it is, becomes the method's
                            // result.
                            newEntity = (TEntity)method.Invoke(instance, parms);
                        }
                    }

                    return newEntity;
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    throw;
                }
            }
            finally
            {
                db?.Dispose();
            }
        }

        /// <summary>
        /// Partial update: only properties named in specifiedProperties are copied, and others keep
        /// their stored values. Returns null when no row has the id. After saving, it reloads
        /// through GetEntity in a new context, with expand and an empty query list, so the Get
        /// hooks also run on the result.
        /// </summary>
        public static TEntity UpdateEntity<TEntity>(TEntity entity, int id, List<string> specifiedProperties, List<string> expand, User requestingUser, Company requestingCompany) where TEntity : BaseModel
        {
            using (var db = new LorvirenDb())
            {
                var dbSet = GetDbset<TEntity>(db);
                try
                {
                    // Find looks up by primary key and also returns rows that are soft-deleted.
                    var existing = dbSet.Find(id);

                    if (existing == null)
                    {
                        return null;
                    }

                    //Fill in existing
                    var properties = entity.GetType().GetProperties().Where(x => specifiedProperties.Contains(x.Name));
                    foreach (var property in properties)
                    {
                        var attribute = property.GetCustomAttribute<Lorviren.Cloud.Attributes.ReadOnlyAttribute>();
                        if (attribute != null && attribute.IsReadOnly)
                        {
                            continue;
                        }

                        if (!property.CanWrite) continue;
                        var value = property.GetValue(entity, null);
                        property.SetValue(existing, value);
                    }

                    //Do a BeforeUpdate
                    var type = GetManagerType(typeof(TEntity));
                    if (type != null)
                    {
                        var method = type.GetMethod("BeforeUpdateEntity");
                        if (method != null)
                        {
                            var parms = new object[] { existing, db, requestingUser, requestingCompany };
                            var instance = Activator.CreateInstance(type);
                            existing = (TEntity)method.Invoke(instance, parms);
                        }
                    }

                    // A BeforeUpdateEntity hook that returns null vetoes the update before
                    // SaveChanges.
                    if (existing == null)
                    {
                        throw new Exception("You do not have permission to update this model.");
                    }

                    if (existing != null)
                    {
                        // Marking the whole entity Modified makes Entity Framework write all of
                        // its mapped columns, not only the copied ones.
                        db.Entry(existing).State = EntityState.Modified;
                        db.SaveChanges();

                        //Do an AfterUpdate
                        if (type != null)
                        {
                            var method = type.GetMethod("AfterUpdateEntity");
                            if (method != null)
                            {
                                var parms = new object[] { existing, db, requestingUser, requestingCompany };
                                var instance = Activator.CreateInstance(type);
                                existing = (TEntity)method.Invoke(instance, parms);
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("Failed to update model.");
                    }
                    // Only the Id of the after hook's result is used; the caller gets a freshly
                    // loaded entity rather than the tracked one.
                    return GetEntity<TEntity>(existing.Id, expand, new List<string>(), requestingUser, requestingCompany);
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Soft delete by id: loads the row, even one already deleted, lets BeforeDeleteEntity
        /// replace or veto it by returning null, sets IsDeleted and saves, then returns
        /// AfterDeleteEntity's result. No row is removed.
        /// </summary>
        public static TEntity DeleteEntity<TEntity>(object entity, int id, User requestingUser, Company requestingCompany) where TEntity : BaseModel
        {
            using (var db = new LorvirenDb())
            {
                var dbSet = GetDbset<TEntity>(db);
                try
                {
                    // A missing id hands null to the before hook; unless the hook returns an
                    // entity, the method throws "Failed to delete model".
                    var model = dbSet.FirstOrDefault(s => s.Id == id);
                    var type = GetManagerType(typeof(TEntity));

                    //Do a BeforeDeleteEntity
                    if (type != null)
                    {
                        var method = type.GetMethod("BeforeDeleteEntity");
                        if (method != null)
                        {
                            var parms = new object[] { model, db, requestingUser, requestingCompany };
                            var instance = Activator.CreateInstance(type);
                            model = (TEntity)method.Invoke(instance, parms);
                        }
                    }

                    //Do the delete
                    if (model != null)
                    {
                        model.IsDeleted = true;
                        db.SaveChanges();

                        //Do an AfterDeleteEntity
                        if (type != null)
                        {
                            var method = type.GetMethod("AfterDeleteEntity");
                            if (method != null)
                            {
                                var parms = new object[] { model, db, requestingUser, requestingCompany };
                                var instance = Activator.CreateInstance(type);
                                model = (TEntity)method.Invoke(instance, parms);
                            }
                        }
                    }
                    else
                    {
                        throw new Exception("Failed to delete model");
                    }
                    return model;
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Applies every filter as given, with neither the default IsDeleted exclusion nor the
        /// "ALL" special case, so an empty filter array marks every row in the table unless
        /// BeforeDeleteEntityList narrows the query. Returns the number of rows marked, including
        /// any already deleted.
        /// </summary>
        public static int DeleteEntityList<TEntity>(Filter[] filters, User requestingUser, Company requestingCompany) where TEntity : BaseModel
        {
            using (var db = new LorvirenDb())
            {
                var dbSet = GetDbset<TEntity>(db);
                try
                {
                    var search = dbSet.AsQueryable();
                    foreach (var f in filters)
                    {
                        search = search.Filter(f);
                    }

                    //Do a BeforeDeleteEntityList
                    var type = GetManagerType(typeof(TEntity));
                    if (type != null)
                    {
                        var method = type.GetMethod("BeforeDeleteEntityList");
                        if (method != null)
                        {
                            var parms = new object[] { search, db, requestingUser, requestingCompany };
                            var instance = Activator.CreateInstance(type);
                            search = (IQueryable<TEntity>)method.Invoke(instance, parms);
                        }
                    }

                    //Delete
                    if (search != null)
                    {
                        // Materializing tracks each entity, so all IsDeleted changes are written
                        // by the single SaveChanges below.
                        var list = search.ToList();
                        foreach (var model in list)
                        {
                            model.IsDeleted = true;
                        }
                        db.SaveChanges();

                        //Do an AfterDeleteEntityList
                        if (type != null)
                        {
                            var method = type.GetMethod("AfterDeleteEntityList");
                            if (method != null)
                            {
                                // The after hook receives the materialized list; the returned
                                // count always comes from that list.
                                var parms = new object[] { list, db, requestingUser, requestingCompany };
                                var instance = Activator.CreateInstance(type);
                                search = (IQueryable<TEntity>)method.Invoke(instance, parms);
                            }
                        }

                        return list.Count;
                    }
                    throw new Exception("Failed to delete models");
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    throw;
                }
            }
        }
    }
}
