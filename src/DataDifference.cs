using System.Collections.Generic;

/// <summary>
/// The members in which two objects differ, one Variance each.
/// </summary>
public class DataDifference : List<DataDifference.Variance> {

	public class Variance {
		public string Prop;
		public object valA;
		public object valB;
	}
}
