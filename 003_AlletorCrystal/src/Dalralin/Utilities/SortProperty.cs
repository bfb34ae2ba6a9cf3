using System;
using System.Collections.Generic;
using System.Reflection;

namespace Dalralin.Utilities {
	/// <summary>
	/// One property of a sort order: its name, direction and, once bound to a type, the property
	/// itself with its value type and whether that is a Nullable&lt;U&gt;.
	/// </summary>
	public class SortProperty {
		public string Name { get; private set; }
		public bool Descending { get; private set; }
		public PropertyInfo Property { get; private set; }
		public Type ValueType { get { return Property.PropertyType; } }
		public bool IsNullable { get { return ValueType.IsGenericType && ValueType.GetGenericTypeDefinition() == typeof(Nullable<>); } }

		public SortProperty(string name, bool descending) {
			Name = name;
			Descending = descending;
		}

		// 'name,-city,birthYear' gives name ascending, city descending, birthYear ascending.
		public static SortProperty[] ParseOrderBy(string orderBy) {
			List<SortProperty> properties = new List<SortProperty>();
			foreach (string part in (orderBy ?? string.Empty).Split(',')) {
				string name = part.Trim();
				bool descending = name.StartsWith("-");
				if (descending)
					name = name.Substring(1).Trim();
				if (name.Length > 0)
					properties.Add(new SortProperty(name, descending));
			}
			return properties.ToArray();
		}

		// Finds each named public instance property of type (case ignored); an unknown name throws.
		public static void BindSortProperties(SortProperty[] sortProperties, Type type) {
			foreach (SortProperty sortProperty in sortProperties) {
				sortProperty.Property = type.GetProperty(sortProperty.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (sortProperty.Property == null)
					throw new ArgumentException("No property '" + sortProperty.Name + "' in " + type.FullName);
			}
		}
	}
}
