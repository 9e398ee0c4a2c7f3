using System.Reflection;
using System.Text;
using SYRIVO.GameShared;

/// <summary>
/// Compares two objects of a type member by member, e.g. the local and the server player data.
/// Members are compared by their JSON form, so lists and nested data count as equal when their
/// contents are.
/// </summary>
public static class DataComparer {

	public static DataDifference DetailedCompare<T>(T a, T b) {
		DataDifference diff = new DataDifference();
		if (a == null || b == null) {
			if (a != null || b != null) {
				diff.Add(new DataDifference.Variance { Prop = typeof(T).Name, valA = a, valB = b });
			}
			return diff;
		}

		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Compare(diff, field.Name, field.GetValue(a), field.GetValue(b));
		}
		foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
			if (property.CanRead && property.GetIndexParameters().Length == 0) {
				Compare(diff, property.Name, property.GetValue(a), property.GetValue(b));
			}
		}
		return diff;
	}

	/// <summary>
	/// One line per difference, "Prop: valA <> valB"; match tells whether there was none.
	/// </summary>
	public static string DifferenceToString(DataDifference diff, out bool match) {
		match = diff.Count == 0;
		StringBuilder text = new StringBuilder();
		foreach (DataDifference.Variance variance in diff) {
			text.Append(variance.Prop).Append(": ").Append(JsonUtil.Encode(variance.valA))
				.Append(" <> ").Append(JsonUtil.Encode(variance.valB)).Append('\n');
		}
		return text.ToString();
	}

	static void Compare(DataDifference diff, string name, object valA, object valB) {
		if (JsonUtil.Encode(valA) != JsonUtil.Encode(valB)) {
			diff.Add(new DataDifference.Variance { Prop = name, valA = valA, valB = valB });
		}
	}
}
