/*
 * Small helpers: UTC-to-Central time conversion, a string content check, a dictionary merge and a
 * null-tolerant Any.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralrevel.Shared.Core.Extensions
{
    public static class CommonExtensions
    {
        private static readonly TimeZoneInfo CentralTime = TimeZoneInfo.FindSystemTimeZoneById("America/Chicago");

        public static DateTime UtcToCstTime(this DateTime date)
        {
            // Local times are first converted to UTC. Utc and Unspecified values are both treated
            // as already UTC.
            var utc = date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : DateTime.SpecifyKind(date, DateTimeKind.Utc);
            return TimeZoneInfo.ConvertTimeFromUtc(utc, CentralTime);
        }

        public static bool HasValue(this string value) => !string.IsNullOrWhiteSpace(value);

        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> target, IDictionary<TKey, TValue> source)
        {
            // A null source is a no-op, and existing keys in target are overwritten by source
            // values.
            if (source == null)
                return;

            foreach (var pair in source)
                target[pair.Key] = pair.Value;
        }

        /// <summary>
        /// A null sequence gives false instead of throwing.
        /// </summary>
        public static bool SafeAny<T>(this IEnumerable<T> items) => items != null && items.Any();
    }
}
