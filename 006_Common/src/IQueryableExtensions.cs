using System.Collections;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System;
using System.Globalization;

namespace Common
{
  public static class IQueryableExtensions
  {
    /// <summary>
    /// Applies filters to the query.
    /// </summary>
    /// <typeparam name="T">Type of query target.</typeparam>
    public static IQueryable<T> Filter<T>(this IQueryable<T> query, Queryable.Filter filter)
    {
      // A null filter leaves the query untouched.
      if (filter == null)
        return query;

      // One parameter is shared by every leaf of the tree, so all comparisons and rebound
      // FilterExpression lambdas refer to the same item.
      var parameter = Expression.Parameter(typeof(T), "__x__");
      var filterBodyExpression = CreateFilterBody<T>(filter, parameter);

      if (filterBodyExpression != null)
      {
        // A FilterExpression whose lambda is not Func<T, bool> comes back as the whole lambda, so
        // only a bare body is wrapped here.
        if (!(filterBodyExpression is LambdaExpression))
          filterBodyExpression = Expression.Lambda(filterBodyExpression, parameter);

        var whereCallExpression = Expression.Call(
            typeof(System.Linq.Queryable), "Where",
            new Type[] { typeof(T) },
            query.Expression,
            filterBodyExpression);

        return query.Provider.CreateQuery<T>(whereCallExpression);
      }
      else
      {
        // Every leaf was dropped: nothing to filter on, so the query is left alone.
        return query;
      }
    }

    /// <summary>
    /// Converts a filter value to the property's type. GUIDs go through their string form and enums
    /// need an integral value. Everything else uses invariant culture, so "1.5" parses the same
    /// under any thread culture.
    /// </summary>
    private static object BuildConstantValue(Type propertyType, object constantValue)
    {
      // Special handling for GUIDs.
      if (propertyType == typeof(Guid))
        return new Guid(constantValue.ToString());

      // Special handling for enums.
      if (propertyType.IsEnum)
        return System.Enum.ToObject(propertyType, constantValue);

      // Handle nullable types.
      if (Nullable.GetUnderlyingType(propertyType) != null)
      {
        if (constantValue == null)
          return null;

        return Convert.ChangeType(constantValue, propertyType, CultureInfo.InvariantCulture);
      }

      // In all other cases, just use the generic Convert.ChangeType method.
      return Convert.ChangeType(constantValue, propertyType, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Turns a filter tree into a boolean expression body over parameter. Returns null when a
    /// leaf's value cannot be typed as its property, which drops that leaf.
    /// </summary>
    private static Expression CreateFilterBody<T>(Queryable.Filter filter, ParameterExpression parameter)
    {
      var filterType = filter.GetType();

      // Handle a filter value by creating an expression that represents the comparison.
      if (typeof(Queryable.FilterValue).IsAssignableFrom(filterType))
      {
        Expression left = parameter;

        var mainProperty = (PropertyInfo)null;

        var valueFilter = (Queryable.FilterValue)filter;
        // A dotted name walks nested properties: "Address.City" becomes __x__.Address.City.
        // mainProperty ends on the last segment, and that segment's type drives conversion.
        if (valueFilter.Name.Contains('.'))
        {
          // Handle dot separated property paths.
          var typeToSearch = parameter.Type;

          var pathProperties = valueFilter.Name.Split('.');
          foreach (var pathProperty in pathProperties)
          {
            mainProperty = typeToSearch.GetProperty(pathProperty);

            if (mainProperty == null)
              throw new Exception(String.Format("Could not create filter body. Property '{0}' does not exist on type '{1}'.", valueFilter.Name, typeToSearch.FullName));

            left = Expression.Property(left, mainProperty);
            typeToSearch = mainProperty.PropertyType;
          }
        }
        else
        {
          mainProperty = typeof(T).GetProperty(valueFilter.Name);
          if (mainProperty == null)
            throw new Exception(String.Format("Could not create filter body. Property '{0}' does not exist on type '{1}'.", valueFilter.Name, typeof(T).FullName));

          left = Expression.Property(parameter, valueFilter.Name);
        }

        var constantValue = valueFilter.Value;
        // Converts only when the runtime type differs. A null value is kept as it is.
        if (constantValue != null && constantValue.GetType() != mainProperty.PropertyType)
        {
          // Special handling for Nullable<T>.
          if (mainProperty.PropertyType.IsGenericType && mainProperty.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
          {
            // Build constant value for the underlying type and then store it directly in the Nullable<T>.
            constantValue = BuildConstantValue(mainProperty.PropertyType.GetGenericArguments()[0], constantValue);
            // Builds the Nullable<T> value from the converted underlying value.
            constantValue = Activator.CreateInstance(mainProperty.PropertyType, constantValue);
          }
          else
          {
            constantValue = BuildConstantValue(mainProperty.PropertyType, constantValue);
          }
        }

        var right = (Expression)null;
        // A value that cannot be a constant of the property type, such as null for an int
        // property, makes this leaf return null. A branch then keeps only its other side.
        try
        {
          right = Expression.Constant(constantValue, mainProperty.PropertyType);
        }
        catch (ArgumentException)
        {
          return null;
        }

        switch (valueFilter.Operator)
        {
          case Queryable.FilterValueOperator.EqualTo:
            return Expression.Equal(left, right);
          case Queryable.FilterValueOperator.NotEqualTo:
            return Expression.NotEqual(left, right);
          case Queryable.FilterValueOperator.LessThan:
            return Expression.LessThan(left, right);
          case Queryable.FilterValueOperator.LessThanOrEqualTo:
            return Expression.LessThanOrEqual(left, right);
          case Queryable.FilterValueOperator.GreaterThan:
            return Expression.GreaterThan(left, right);
          case Queryable.FilterValueOperator.GreaterThanOrEqualTo:
            return Expression.GreaterThanOrEqual(left, right);
          case Queryable.FilterValueOperator.Contains:
            // Looks up the property type's own instance method by name, so for a string property
            // this is a substring test with the value as argument.
            var containsMethod = mainProperty.PropertyType.GetMethod("Contains", new[] { right.Type });
            if (containsMethod == null)
              throw new Exception(String.Format("Could not create filter body. Type '{0}' is incompatible with 'Contains' operator.", typeof(T).FullName));

            return Expression.Call(left, containsMethod, right);
          default:
            throw new Exception("Could not create filter body. Unrecognized value operator.");
        }
      }
      // Handle a filter branch by joining its other filter bodies.
      else if (typeof(Queryable.FilterBranch).IsAssignableFrom(filterType))
      {
        var branchFilter = (Queryable.FilterBranch)filter;
        var expression1 = CreateFilterBody<T>(branchFilter.Branch1, parameter);
        var expression2 = CreateFilterBody<T>(branchFilter.Branch2, parameter);

        // Dropped leaves are skipped. If one side is null, the other is used alone; if both are
        // null, the whole branch is dropped.
        if (expression1 == null && expression2 == null)
          return null;

        if (expression1 == null)
          return expression2;

        if (expression2 == null)
          return expression1;

        switch (branchFilter.Operator)
        {
          case Queryable.FilterBranchOperator.And:
            return Expression.AndAlso(expression1, expression2);
          case Queryable.FilterBranchOperator.Or:
            return Expression.OrElse(expression1, expression2);
          default:
            throw new Exception("Could not create filter body. Unrecognized branch operator.");
        }
      }
      // Handle a filter expression by returing its expression.
      else if (IsAssignableFromGeneric(typeof(Queryable.FilterExpression<>), filterType))
      {
        // Read through reflection because the filter's type argument need not match T.
        var expression = filterType.GetProperty("Expression").GetValue(filter, null) as Expression;
        if (expression == null)
          throw new Exception("Could not get filter expression.");

        // Only a Func<T, bool> lambda is rebound to the shared parameter and reduced to its body.
        // Any other lambda is returned whole.
        if (expression is Expression<Func<T, bool>>)
        {
          var typedExpression = (Expression<Func<T, bool>>)expression;
          expression = Queryable.ParameterReplacer.Replace(typedExpression, typedExpression.Parameters[0], parameter).Body;
        }

        return expression;
      }

      // Throw an exception since we don't recognize the filter.
      throw new Exception("Could not create filter body. Unrecognized filter.");
    }

    /// <summary>
    /// Walks the base-type chain comparing open generic definitions, so
    /// FilterExpression&lt;Order&gt; or a subclass of it matches FilterExpression&lt;&gt;.
    /// </summary>
    private static bool IsAssignableFromGeneric(Type genericType, Type type)
    {
      while (type != null && type != typeof(object))
      {
        var typeToCheck = (type.IsGenericType) ? type.GetGenericTypeDefinition() : type;

        if (genericType == typeToCheck)
          return true;

        type = type.BaseType;
      }

      return false;
    }

    /// <summary>
    /// Cache of open generic OrderBy and ThenBy definitions keyed by name. Hashtable allows
    /// concurrent readers with one writer, so only writes take the lock.
    /// </summary>
    private static Hashtable SortMethods = new Hashtable();
    private static object SortMethodsLock = new object();

    /// <summary>
    /// A null sort list leaves the query unchanged. The first entry becomes OrderBy and every later
    /// one ThenBy, so array order is sort priority.
    /// </summary>
    public static IQueryable<T> Sort<T>(this IQueryable<T> query, Queryable.Sort[] sorts)
    {
      if (sorts == null)
        return query;

      var methodName = "OrderBy";
      foreach (var sort in sorts)
      {
        var m = methodName;
        if (sort.Direction == Queryable.SortDirection.Descending)
          m += "Descending";

        query = query.ApplySort<T>(m, sort.Name);
        methodName = "ThenBy";
      }

      return query;
    }

    /// <summary>
    /// Sorts instances of the specified type based on the name of a property and a direction.
    /// </summary>
    /// <typeparam name="T">Type of item to sort.</typeparam>
    /// <param name="source">Source instance to apply sort to.</param>
    /// <param name="methodName">OrderBy or OrderByDescending</param>
    /// <param name="propertyName">Name of the property to sort by.</param>
    private static IOrderedQueryable<T> ApplySort<T>(this IQueryable<T> source, String methodName, String propertyName)
    {
      // Only a top-level public property is accepted; dotted paths are not walked here.
      var property = typeof(T).GetProperty(propertyName);
      if (property == null)
        throw new Exception(String.Format("Could not sort. Property '{0}' does not exist on type '{1}'.", propertyName, typeof(T).FullName));

      var method = GetSortMethod(methodName);
      if (method == null)
        throw new Exception(String.Format("Could not sort. Method '{0}' does not exist on type '{1}'.", methodName, typeof(System.Linq.Queryable).FullName));

      // Closes the method over the item type and the property type so the key selector is strongly
      // typed, e.g. OrderBy<Order, DateTime>.
      method = method.MakeGenericMethod(new[] { typeof(T), property.PropertyType });

      var parameter = Expression.Parameter(typeof(T), "__x__");
      var member = System.Linq.Expressions.Expression.Property(parameter, property);
      var expression = Expression.Lambda(typeof(Func<,>).MakeGenericType(typeof(T), property.PropertyType), member, parameter);

      return (IOrderedQueryable<T>)method.Invoke(null, new Object[] { source, expression });
    }

    private static MethodInfo GetSortMethod(String methodName)
    {
      MethodInfo method = SortMethods[methodName] as MethodInfo;
      if (method == null)
      {
        // Picks the overload with two type arguments and two parameters, which is the one without
        // an IComparer.
        method = typeof(System.Linq.Queryable).GetMethods().Single(
            m => (m.Name == methodName && m.IsGenericMethodDefinition && m.GetGenericArguments().Length == 2 && m.GetParameters().Length == 2));

        if (method != null)
        {
          lock (SortMethodsLock)
            SortMethods[methodName] = method;
        }
      }

      return method;
    }

    private static readonly MethodInfo SkipMethod = typeof(System.Linq.Queryable).GetMethod("Skip");
    private static readonly MethodInfo TakeMethod = typeof(System.Linq.Queryable).GetMethod("Take");

    /// <summary>
    /// Returns only page of items from the query.
    /// </summary>
    /// <typeparam name="T">Type of items.</typeparam>
    /// <param name="page">Page used to limit the results of the query.</param>
    public static IQueryable<T> Page<T>(this IQueryable<T> query, Queryable.Page page)
    {
      if (page == null)
        return query;

      // Skip and Take need a defined order to give stable pages, so Sort must be applied first.
      if (!(query is IOrderedQueryable))
        throw new Exception("Paging can only be applied to ordered queries.");

      // The lambdas capture page, so Start and Length are read when the query runs, not when it is
      // built.
      return query.Skip(() => page.Start).Take(() => page.Length);
    }

    /// <summary>
    /// Skips some number of items
    /// </summary>
    /// <typeparam name="T">Type of target.</typeparam>
    /// <param name="source">Source instance to skip items of.</param>
    /// <param name="expression">Expression to evaluate at the time of a query.</param>
    private static IQueryable<T> Skip<T>(this IQueryable<T> source, Expression<Func<int>> expression)
    {
      return source.Parameterize(SkipMethod, expression);
    }

    /// <summary>
    /// Takes some number of items.
    /// </summary>
    /// <typeparam name="T">Type of target.</typeparam>
    /// <param name="source">Source instance to take items of.</param>
    /// <param name="expression">Expression to evaluate at the time of a query.</param>
    private static IQueryable<T> Take<T>(this IQueryable<T> source, Expression<Func<int>> expression)
    {
      return source.Parameterize(TakeMethod, expression);
    }

    /// <summary>
    /// Passes the lambda body, a field access on the closure, as the argument instead of a constant
    /// value.
    /// </summary>
    private static IQueryable<T> Parameterize<T, P>(this IQueryable<T> source, MethodInfo method, Expression<Func<P>> expression)
    {
      return source.Provider.CreateQuery<T>(Expression.Call(null, method.MakeGenericMethod(typeof(T)), source.Expression, expression.Body));
    }
  }
}
