/*
 * Holds LitJson's internal parser conditions, its delegate types for exporting and importing
 * values, and the JsonType tag; each delegate comes as an untyped internal form and a generic
 * public form.
 */
namespace LitJson
{
	internal enum Condition
	{
		InArray = 0,
		InObject,
		NotAProperty,
		Property,
		Value
	}

	internal delegate void ExporterFunc(object obj, JsonWriter writer);
	public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

	internal delegate object ImporterFunc(object input);
	public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

	public enum JsonType
	{
		None = 0,
		Object,
		Array,
		String,
		Int,
		Long,
		Single,
		Double,
		Boolean
	}
}
