// Stands in for the Scut client's ActionParam / ActionResult: a bag of named values.
using System.Globalization;

public class ActionParam
{
    readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public object this[string key]
    {
        get { return values.TryGetValue(key, out var v) ? v : null; }
        set { values[key] = value; }
    }

    // A missing key gives default(T); other types are converted (an int kept as object to string, ...).
    public T Get<T>(string key)
    {
        object v = this[key];
        if (v == null) return default(T);
        if (v is T t) return t;
        return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
    }
}

public class ActionResult : ActionParam
{
}
