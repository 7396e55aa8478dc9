/*
 * Reads display text for enum values from DisplayAttribute, then DisplayNameAttribute, falling
 * back to the value's own name. Lookups go through GetAttributeInternal, which keeps one static
 * dictionary per attribute type, guarded by a lock, so reflection runs once per value.
 */
namespace SOLVOFEN.NetExtension.Extensions
{
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Reflection;

    public static class EnumExtensions
    {
        /// <summary>
        /// Uncached variant; it finds the field by ToString, so a value with no named member, such
        /// as a combination of flags, yields null.
        /// </summary>
        public static TAttribute? GetCustomAttribute<TAttribute>(this System.Enum enumElement)
            where TAttribute : System.Attribute
        {
            var fieldInfo = enumElement.GetType().GetField(enumElement.ToString());
            return fieldInfo?.GetCustomAttributes<TAttribute>(false).FirstOrDefault();
        }

        private static T? GetAttributeInternal<T>(Dictionary<string, T?> storage, System.Enum? enumElement)
            where T : Attribute
        {
            var type = enumElement.GetType();
            // Dictionary is not thread-safe, so the lookup and the insert happen under one lock on
            // the shared cache.
            lock (storage)
            {
                // The type's full name keeps equally named members of different enums apart; a
                // missing attribute is cached as null so it is not looked up again.
                var cacheKey = $"{type.FullName}:{enumElement}";
                if (!storage.TryGetValue(cacheKey, out var cached))
                {
                    var fieldInfo = type.GetField(enumElement.ToString("G"));
                    if (fieldInfo != null)
                    {
                        cached = fieldInfo.GetCustomAttributes<T>(inherit: false).FirstOrDefault();
                    }

                    storage.Add(cacheKey, cached);
                }

                return cached;
            }
        }

        #region Get DisplayName

        private static readonly Dictionary<string, DisplayNameAttribute?> CachedDisplayNames = [];

        private static DisplayNameAttribute? GetDisplayNameAttribute(this System.Enum enumElement) =>
            GetAttributeInternal(CachedDisplayNames, enumElement);

        #endregion

        #region Get Display

        private static readonly Dictionary<string, DisplayAttribute?> CachedDisplays = [];

        private static DisplayAttribute? GetDisplayAttribute(this System.Enum enumElement) =>
            GetAttributeInternal(CachedDisplays, enumElement);

        #endregion

        #region Get any DisplayName

        private static string? GetDisplayNameOrNull(this System.Enum enumElement)
        {
            return enumElement.GetDisplayAttribute()?.GetName() ?? enumElement.GetDisplayNameAttribute()?.DisplayName;
        }

        public static string GetDisplayName(this System.Enum enumElement) =>
            enumElement.GetDisplayNameOrNull() ?? enumElement.ToString();

        #endregion
    }
}
