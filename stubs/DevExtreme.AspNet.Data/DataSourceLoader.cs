// Stand-in for DevExtreme.AspNet.Data (DevExtreme's server-side data library): DataSourceLoadOptions as the grid sends
// them (skip, take, requireTotalCount, sort, filter), bound from the query string by DataSourceLoadOptionsBinder for
// Web API, and DataSourceLoader.Load, which filters (["field", "op", value] criteria, "!" negation, groups joined by
// "and"/"or"), sorts, counts and pages an IEnumerable in memory. Strings compare without regard to case.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Web.Http.Controllers;
using System.Web.Http.ModelBinding;
using DevExtreme.AspNet.Data.ResponseModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DevExtreme.AspNet.Data
{
    public class SortingInfo
    {
        public string Selector { get; set; }
        public bool Desc { get; set; }
    }

    [ModelBinder(typeof(DataSourceLoadOptionsBinder))]
    public class DataSourceLoadOptions
    {
        public int Skip { get; set; }
        public int Take { get; set; }
        public bool RequireTotalCount { get; set; }
        public SortingInfo[] Sort { get; set; }
        public IList Filter { get; set; }
    }

    public class DataSourceLoadOptionsBinder : IModelBinder
    {
        public bool BindModel(HttpActionContext actionContext, ModelBindingContext bindingContext)
        {
            DataSourceLoadOptions o = new DataSourceLoadOptions();
            foreach (KeyValuePair<string, string> q in actionContext.Request.GetQueryNameValuePairs())
            {
                if (string.IsNullOrEmpty(q.Value)) continue;
                // Only these five keys are read, and any other key, such as group or totalSummary,
                // is skipped. The library's own binder also parses grouping, summaries and further
                // options.
                switch (q.Key)
                {
                    case "skip": o.Skip = int.Parse(q.Value, CultureInfo.InvariantCulture); break;
                    case "take": o.Take = int.Parse(q.Value, CultureInfo.InvariantCulture); break;
                    case "requireTotalCount": o.RequireTotalCount = bool.Parse(q.Value); break;
                    case "sort": o.Sort = JsonConvert.DeserializeObject<SortingInfo[]>(q.Value); break;
                    case "filter": o.Filter = (IList)ToPlain(JToken.Parse(q.Value)); break;
                }
            }
            bindingContext.Model = o;
            return true;
        }

        private static object ToPlain(JToken t)
        {
            JArray a = t as JArray;
            return a != null ? (object)a.Select(ToPlain).ToList() : ((JValue)t).Value;
        }
    }

    public static class DataSourceLoader
    {
        /// <summary>
        /// Only this IEnumerable form exists here, so a query source is enumerated and filtered,
        /// sorted and paged in memory. The library instead builds expressions that an IQueryable
        /// provider can run.
        /// </summary>
        public static LoadResult Load<T>(IEnumerable<T> source, DataSourceLoadOptions options)
        {
            IEnumerable<T> items = source;
            if (options.Filter != null && options.Filter.Count > 0)
                items = items.Where(x => Matches(x, options.Filter)).ToList();
            LoadResult result = new LoadResult();
            if (options.RequireTotalCount) result.totalCount = items.Count();
            IOrderedEnumerable<T> sorted = null;
            foreach (SortingInfo s in options.Sort ?? new SortingInfo[0])
            {
                Func<T, object> key = x => ValueOf(x, s.Selector);
                IComparer<object> cmp = Comparer<object>.Create(Compare);
                sorted = sorted == null ? (s.Desc ? items.OrderByDescending(key, cmp) : items.OrderBy(key, cmp))
                    : (s.Desc ? sorted.ThenByDescending(key, cmp) : sorted.ThenBy(key, cmp));
            }
            if (sorted != null) items = sorted;
            if (options.Skip > 0) items = items.Skip(options.Skip);
            if (options.Take > 0) items = items.Take(options.Take);
            result.data = items.ToList();
            return result;
        }

        // a criterion ["field", op, value] / ["field", value], a negation ["!", c], or a group [c, "and"|"or", c, ...]
        private static bool Matches(object item, IList f)
        {
            if (f.Count == 2 && "!".Equals(f[0]))
                return !Matches(item, (IList)f[1]);
            if (f.Count > 0 && f[0] is IList)
            {
                bool any = f.Cast<object>().Any(e => "or".Equals((e as string)?.ToLowerInvariant()));
                IEnumerable<bool> parts = f.OfType<IList>().Select(c => Matches(item, c));
                return any ? parts.Any(b => b) : parts.All(b => b);
            }
            string op = f.Count == 2 ? "=" : ((string)f[1]).ToLowerInvariant();
            object left = ValueOf(item, (string)f[0]);
            object right = f[f.Count - 1];
            switch (op)
            {
                case "=": return Compare(left, right) == 0;
                case "<>": return Compare(left, right) != 0;
                case ">": return left != null && right != null && Compare(left, right) > 0;
                case ">=": return left != null && right != null && Compare(left, right) >= 0;
                case "<": return left != null && right != null && Compare(left, right) < 0;
                case "<=": return left != null && right != null && Compare(left, right) <= 0;
            }
            string l = Convert.ToString(left, CultureInfo.InvariantCulture) ?? "", r = Convert.ToString(right, CultureInfo.InvariantCulture) ?? "";
            switch (op)
            {
                case "contains": return l.IndexOf(r, StringComparison.OrdinalIgnoreCase) >= 0;
                case "notcontains": return l.IndexOf(r, StringComparison.OrdinalIgnoreCase) < 0;
                case "startswith": return l.StartsWith(r, StringComparison.OrdinalIgnoreCase);
                case "endswith": return l.EndsWith(r, StringComparison.OrdinalIgnoreCase);
            }
            throw new ArgumentException("Unknown filter operation: " + op);
        }

        // property or field, dotted paths followed, names in any case
        private static object ValueOf(object item, string selector)
        {
            foreach (string name in selector.Split('.'))
            {
                if (item == null) return null;
                const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
                PropertyInfo p = item.GetType().GetProperty(name, flags);
                FieldInfo fi = p == null ? item.GetType().GetField(name, flags) : null;
                if (p == null && fi == null) throw new ArgumentException("No member " + name + " in " + item.GetType().Name);
                item = p != null ? p.GetValue(item) : fi.GetValue(item);
            }
            return item;
        }

        // the second value is brought to the type of the first; strings compare without regard to case
        private static int Compare(object a, object b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (a is string || b is string && !(a is IConvertible))
                return string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
            Type t = Nullable.GetUnderlyingType(a.GetType()) ?? a.GetType();
            object bb = b.GetType() == t ? b : t.IsEnum ? Enum.ToObject(t, Convert.ToInt64(b, CultureInfo.InvariantCulture))
                : b is string ? TypeDescriptor.GetConverter(t).ConvertFromInvariantString((string)b) : Convert.ChangeType(b, t, CultureInfo.InvariantCulture);
            return ((IComparable)a).CompareTo(bb);
        }
    }
}

namespace DevExtreme.AspNet.Data.ResponseModel
{
    public class LoadResult
    {
        public IEnumerable data;

        [DefaultValue(-1), JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int totalCount = -1;
    }
}
