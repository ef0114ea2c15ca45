/*
 * Provides reflection and TypeDescriptor helpers over MarkingDataBase trees: descriptor lookup,
 * names, display names and categories from member-access lambdas, finding which node owns a
 * property, and recursive validation. The Validate entry points run ValidateCore on a node, then
 * walk its Items and then its Settings, depth first. ValidateCore validates every property the
 * converter reports, then the instance, then trigger-attributed properties not yet covered.
 * Trigger names are gathered once per runtime type into a static dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using LmCore.MarkingData;

namespace LmCore.Utility
{
	/// <summary>
	/// プロパティ名を取得拡張
	/// </summary>
	public static class PropertyNameHelper
	{
		/// <summary>
		/// Filled by ValidateCore the first time each type is validated and never cleared, so later
		/// instances reuse the names found on the first one.
		/// </summary>
		private static readonly Dictionary<Type, string[]> CachedInstanceValidationTriggerPropertyNames = new Dictionary<Type, string[]>();

		/// <summary>
		/// 検証を強制的に実施する。
		/// </summary>
		public static void ValidateAll(this MarkingDataBase target)
		{
			// Clears errors on each node before validating it. Only the root is passed as the
			// caller.
			RecursiveValidateCore(target, true, true);
		}

		public static void ValidateAllWithoutClear(this MarkingDataBase target)
		{
			// Same walk as ValidateAll, but errors already recorded are kept.
			RecursiveValidateCore(target, true, false);
		}

		/// <summary>
		/// 印字ファイル全てを除いて、検証を強制的に実施する。
		/// </summary>
		public static void ValidateAllWithoutMarkingFiles(this RootFile target)
		{
			// Always clears errors and skips MarkingFile items at every depth.
			RecursiveValidateWithoutMarkingFiles(target, true);
		}

		public static bool IsSubclassOfRawGeneric(this Type generic, Type toCheck)
		{
			// Walks toCheck and its base classes, comparing open generic definitions, so
			// typeof(List<>).IsSubclassOfRawGeneric(typeof(Derived)) is true for Derived :
			// List<int>. toCheck itself counts, interfaces are not checked, and object ends the
			// walk.
			while (toCheck != null && toCheck != typeof(object))
			{
				var cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
				if (generic == cur)
				{ return true; }
				toCheck = toCheck.BaseType;
			}
			return false;
		}

		/// <summary>
		/// プロパティの型から、該当が Collection か
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		public static bool IsGenericCollectionType(this System.Type type)
		{
			var tColl = typeof(ICollection<>);
			// The first test catches ICollection<T> itself, which its own GetInterfaces does not
			// list. The second catches implementers such as List<int>.
			return
				(type.IsGenericType && tColl.IsAssignableFrom(type.GetGenericTypeDefinition()))
				||
				type.GetInterfaces().Any(x => x.IsGenericType && x.GetGenericTypeDefinition() == tColl);
		}

		/// <summary>
		/// 型からPropertyDescriptorを取得する。
		/// </summary>
		/// <returns></returns>
		public static IEnumerable<PropertyDescriptor> GetPropertyDescriptors(this Type type)
		{
			// A null type gives an empty sequence. The object overloads below query the instance,
			// whose list can differ when it supplies its own descriptors.
			if (null != type)
			{
				var descriptors = TypeDescriptor.GetProperties(type);
				if (null != descriptors)
				{ return descriptors.OfType<PropertyDescriptor>(); }
			}
			return Enumerable.Empty<PropertyDescriptor>();
		}

		public static PropertyDescriptor GetPropertyDescriptor(this Type type, string propertyName)
		{
			if (null != type)
			{
				var descriptors = TypeDescriptor.GetProperties(type);
				if (null != descriptors)
				{ return descriptors.Find(propertyName, false); }
			}
			return null;
		}

		private static IEnumerable<PropertyDescriptor> GetPropertyDescriptors(this object obj)
		{
			if (null != obj)
			{
				var descriptors = TypeDescriptor.GetProperties(obj);
				if (null != descriptors)
				{ return descriptors.OfType<PropertyDescriptor>(); }
			}
			return Enumerable.Empty<PropertyDescriptor>();
		}

		public static PropertyDescriptor GetPropertyDescriptor(this object obj, string propertyName)
		{
			if (null != obj)
			{
				var descriptors = TypeDescriptor.GetProperties(obj);
				if (null != descriptors)
				{ return descriptors.Find(propertyName, false); }
			}
			return null;
		}

		public static IEnumerable<PropertyDescriptor> GetCurrentPropertyDescriptors(this object obj)
		{
			if (null != obj)
			{
				// Asks the object's TypeConverter rather than TypeDescriptor. The base
				// TypeConverter returns null from GetProperties, so objects without a
				// property-aware converter yield nothing.
				var converter = TypeDescriptor.GetConverter(obj);
				if (null != converter)
				{
					var descriptors = converter.GetProperties(obj);
					if (null != descriptors)
					{ return descriptors.OfType<PropertyDescriptor>(); }
				}
			}
			return Enumerable.Empty<PropertyDescriptor>();
		}

		public static PropertyDescriptor GetCurrentPropertyDescriptor(this object obj, string propertyName)
		{
			if (null != obj)
			{
				var converter = TypeDescriptor.GetConverter(obj);
				var descriptors = converter?.GetProperties(obj);
				if (null != descriptors)
				{ return descriptors.Find(propertyName, false); }
			}
			return null;
		}

		public static PropertyDescriptor GetCurrentPropertyDescriptor<T>(T obj, string propertyName)
		{
			return GetCurrentPropertyDescriptor((object)obj, propertyName);
		}

		/// <summary>
		/// Gives the member name of a member access such as () =&gt; obj.Prop, or an empty string.
		/// </summary>
		public static string GetPropertyName<T>(Expression<Func<T>> e)
		{
			return (e?.Body as MemberExpression)?.Member?.Name ?? string.Empty;
		}

		public static string GetDisplayName<T>(Expression<Func<T>> e)
		{
			// Returns the DisplayName of the first LocalizedDisplayNameAttribute, counting
			// inherited ones. A null DisplayName gives an empty string; the member name is used
			// only when no such attribute exists.
			var body = e?.Body as MemberExpression;
			if (null == body)
			{ return string.Empty; }
			var info = body.Member;
			if (null == info)
			{ return string.Empty; }
			var cas = info.GetCustomAttributes(typeof(LocalizedDisplayNameAttribute), true);
			if (null != cas)
			{
				foreach (var ca in cas)
				{
					var da = ca as LocalizedDisplayNameAttribute;
					if (null != da)
					{ return da.DisplayName ?? string.Empty; }
				}
			}

			return info.Name ?? string.Empty;
		}

		public static string ToDisplayName(this Type type)
		{
			if (null == type)
			{ return string.Empty; }

			var displayName = string.Empty;
			// Inherited attributes are ignored here. A missing or empty display name falls back to
			// FullName, which is null for generic parameters and then becomes empty.
			var attribute = type.GetCustomAttributes(typeof(LocalizedDisplayNameAttribute), false)?.FirstOrDefault();
			if (attribute is LocalizedDisplayNameAttribute d)
			{ displayName = d.DisplayName; }

			if (string.IsNullOrEmpty(displayName))
			{ displayName = type.FullName; }
			return displayName ?? string.Empty;
		}

		public static string GetCategoryName<T>(Expression<Func<T>> e)
		{
			var body = e?.Body as MemberExpression;
			if (null == body)
			{ return string.Empty; }
			var info = body.Member;
			if (null == info)
			{ return string.Empty; }
			// Takes the trimmed category of the first attribute found. Without one the result is
			// empty, with no fallback.
			var cas = info.GetCustomAttributes(typeof(LocalizedCategoryNameAttribute), true);
			if (null != cas)
			{
				foreach (var ca in cas)
				{
					var da = ca as LocalizedCategoryNameAttribute;
					if (null != da)
					{ return da.Category?.Trim() ?? string.Empty; }
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// プロパティを所有しているインスタンスを返す
		/// </summary>
		/// <param name="parent">親オブジェクト</param>
		/// <param name="propertyName">外部入力プロパティ名</param>
		/// <returns>プロパティを所有しているインスタンス</returns>
		public static MarkingDataBase FindBaseObject(MarkingDataBase parent, string propertyName)
		{
			// A browsable property on parent whose name exactly matches wins before any child is
			// examined. Otherwise the method descends into browsable properties whose type derives
			// from MarkingDataBase, in reflection order, and returns the first hit. parent must
			// not be null. Properties typed exactly MarkingDataBase are not followed, because
			// IsSubclassOf excludes the type itself.
			PropertyInfo[] propInfos = parent.GetType().GetProperties();

			// 第一引数に渡されたインスタンス内でプロパティが見つかったら、そのインスタンスを返す
			foreach (PropertyInfo info in propInfos)
			{
				if (info.IsBrowsable() && (info.Name == propertyName))
				{ return parent; }
			}

			foreach (PropertyInfo info in propInfos)
			{
				if (info.IsBrowsable() && info.PropertyType.IsSubclassOf(typeof(MarkingDataBase)))
				{
					var child = (MarkingDataBase)info.GetValue(parent, null);
					var ret = (null != child) ? FindBaseObject(child, propertyName) : null;
					if (null != ret)
					{ return ret; }
				}
			}

			return null;
		}

		internal static bool IsBrowsable(this PropertyInfo propInfo)
		{
			// A property without its own BrowsableAttribute counts as browsable.
			var attribute = propInfo.GetCustomAttributes(typeof(BrowsableAttribute), false).FirstOrDefault();
			if (attribute is BrowsableAttribute)
			{ return ((BrowsableAttribute)attribute).Browsable; }
			return true;
		}

		private static void ValidateCore(MarkingDataBase data)
		{
			var type = data.GetType();
			string[] names;
			// Trigger names come from TypeDescriptor's view of the object, while the validated
			// names come from its converter. The two lists can differ, hence the set difference
			// below.
			if (!CachedInstanceValidationTriggerPropertyNames.ContainsKey(type))
			{
				var propertyDescriptors = data.GetPropertyDescriptors();
				var collection = new List<string>();
				foreach (var propertyDescriptor in propertyDescriptors)
				{
					var attribute = CustomAttributeHelper.GetAttributeFrom<InstanceValidationTriggerAttribute>(propertyDescriptor);
					if (null != attribute)
					{ collection.Add(propertyDescriptor.Name); }
				}

				CachedInstanceValidationTriggerPropertyNames.Add(type, collection.ToArray());
			}

			// Each property's exception is swallowed, so one failure does not stop the rest.
			var propertyNames = data.GetCurrentPropertyDescriptors().Select(d => d.Name).ToArray();
			foreach (var name in propertyNames)
			{
				try
				{ data.ValidateProperty(name); }
				catch { }
			}

			// Example: triggers {A, B} and converter properties {A, C} give ValidateProperty on A
			// and C, then ValidateInstance(null), then ValidateInstance(B). ValidateInstance(null)
			// is not wrapped in try, so its exception leaves the whole walk.
			names = CachedInstanceValidationTriggerPropertyNames[type];
			var others = names.Except(propertyNames);
			data.ValidateInstance(null);
			foreach (var name in others)
			{
				try
				{ data.ValidateInstance(name); }
				catch { }
			}
			return;
		}

		private static void RecursiveValidateCore(MarkingDataBase data, bool isCaller, bool isClearError)
		{
			// Errors are cleared before ValidateCore so the new results survive. Each parent is
			// validated before its Items and then its Settings.
			if (null != data)
			{
				if (isClearError)
				{ data.ClearError(false, isCaller); }
				ValidateCore(data);

				foreach (var d in data.Items)
				{ RecursiveValidateCore(d, false, isClearError); }
				foreach (var d in data.Settings)
				{ RecursiveValidateCore(d, false, isClearError); }
			}
		}

		private static void RecursiveValidateWithoutMarkingFiles(MarkingDataBase data, bool isCaller)
		{
			if (null != data)
			{
				data.ClearError(false, isCaller);
				ValidateCore(data);

				// Only Items is filtered; a MarkingFile reached through Settings is still
				// validated.
				var items = data.Items.Where(i => !(i is MarkingFile));
				foreach (var d in items)
				{ RecursiveValidateWithoutMarkingFiles(d, false); }
				foreach (var d in data.Settings)
				{ RecursiveValidateWithoutMarkingFiles(d, false); }
			}
		}
	}
}
