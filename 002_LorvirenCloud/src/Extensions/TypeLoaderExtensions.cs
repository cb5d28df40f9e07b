/*
 * Reflection helpers that list an assembly's public types, even when some of them fail to load,
 * and find the interfaces that extend a given interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Lorviren.Cloud.Extensions
{
	public static class TypeLoaderExtensions
	{
		/// <summary>
		/// Like Assembly::GetExportedTypes(), but does not fail if some types cannot be loaded.
		/// </summary>
		/// <param name="assembly"></param>
		/// <returns></returns>
		public static IEnumerable<Type> GetLoadableTypes(this Assembly assembly)
		{
			if (assembly == null)
			{
				throw new ArgumentNullException("Invalid Assembly");
			}

			try
			{
				return assembly.ExportedTypes;
			}
			catch (ReflectionTypeLoadException e)
			{
				// On a load failure, only the types that did load are returned; the exception's
				// Types array holds null in place of each type that failed.
				return e.Types.Where(t => t != null);
			}
		}

		public static IEnumerable<Type> GetInterfacesImplementing(this Assembly asm, Type t)
		{
			// Keeps non-System interfaces whose inherited interfaces include t; t itself never
			// appears, because an interface does not list itself. ToList runs the query right away
			// rather than on each enumeration.
			return GetLoadableTypes(asm).Where(lt => !lt.FullName.StartsWith("System.")
				&& lt.GetTypeInfo().IsInterface && lt.GetTypeInfo().ImplementedInterfaces.Contains(t))
				.ToList();
		}

		private static bool InterfaceFilter(Type typeObj, Object criteriaObj)
		{
			return typeObj.ToString() == criteriaObj.ToString();
		}
	}
}
