/*
 * Decides whether an item passes a text filter. CanAccept reads the filter text through the
 * supplied getter, trims it, and searches for it in the string form of one value taken from the
 * item, read either through FieldProperty or by resolving the dotted FieldPath with
 * GetPropertyValue. A disabled filter, an unset getter or blank text lets every item through.
 * ClearFilter passes an empty string to the setter.
 */
using System;
using System.Reflection;

namespace PlatformUUTSearch.ViewModels {
	public class FieldFilter<TItem> { 
		 
		public Func<string>? GetFilterString { get; set; } = null;

		public Action<string>? SetFilterString { get; set; } = null;

		public PropertyInfo? FieldProperty { get; set; } = null;
		public string? FieldPath { get; set; } = null;
	
		public bool Enabled { get; set; } = true;

		public bool CanAccept(TItem item) {
			if (Enabled) {
				var filterString = GetFilterString?.Invoke();
				var filter = filterString?.Trim();
				if (!string.IsNullOrEmpty(filter)) {
					object? value = null;
					// FieldProperty takes precedence over FieldPath; with neither set, value stays
					// null and every item is rejected while filter text is present.
					if (FieldProperty != null) {
						value = FieldProperty.GetValue(item, null);
					} else if (FieldPath != null) { 
						value = GetPropertyValue(item, FieldPath);
					}
					
					// IndexOf(string) is case-sensitive and culture-aware, so "12" accepts a value
					// of 3120, but "ab" rejects "AB".
					if (item != null && value != null && value.ToString()?.IndexOf(filter) >= 0) {
						return true;
					} else { 
						return false;
					}
				}
			}
			return true;
		}

		 

		public void ClearFilter() {
			SetFilterString?.Invoke(string.Empty);
		}
		
		/// <summary>
		/// Dotted paths recurse one segment at a time, e.g. "A.B.C" reads A, then "B.C"; a null
		/// intermediate value yields null.
		/// </summary>
		protected static object? GetPropertyValue(object src, string propPath) { 
			if(src == null) throw new ArgumentException($"Value cannot be null.", nameof(src));
			if(propPath == null) throw new ArgumentException($"Value cannot be null.", nameof(propPath));
			if(propPath.Contains(@".")){
				var pathParts = propPath.Split(new[] { '.' }, 2);
				var head = GetPropertyValue(src, pathParts[0]);
				return head != null ? GetPropertyValue(head, pathParts[1]) : null;
			}else{
				var prop = src.GetType().GetProperty(propPath);
				return prop != null ? prop.GetValue(src, null) : null;
			}
		}
	}
}
