using Home.Object;
using Home.Scripting.Attributes;

namespace LanvalioApi.Data.Object
{
	/// <summary>
	/// Lists all of the territory types
	/// Each type is used to look up a specific value in the entitlement_id, category_id and product_id dictionaries accessed through an Object's EntitlementId, CategoryId and ProductId properties
	/// </summary>
	[LanvalioVersion("1.60")]
	[LanvalioAuthor("author_one@studio.example")]
	[LanvalioClassDoc("TerritoryTypes", "Lists all of the territory types")]
	[LanvalioRemark(RemarkSeverity.WARNING, "Each type is used to look up a specific value in the entitlement_id, category_id and product_id dictionaries accessed through an Object's EntitlementId, CategoryId and ProductId properties")]
	[LanvalioAccess(LanvalioAccessType.PRIVATE)]
	[LANVALIOLibrary("Object")]
    [LanvalioSeeAlso(typeof(HomeObject))]
	[LanvalioExample("Examples/territorytypes_example.py")]
	public static class TerritoryTypes
	{
		/// <summary>
		/// The SCEE territory
		/// </summary>
		[LanvalioFieldDoc("SCEE", "The SCEE territory")]
		public static string SCEE = "SCEE";

		/// <summary>
		/// The PRIDAREN territory
		/// </summary>
		[LanvalioFieldDoc("PRIDAREN", "The PRIDAREN territory")]
		public static string PRIDAREN = "PRIDAREN";

		/// <summary>
		/// The SCEJ territory
		/// </summary>
		[LanvalioFieldDoc("SCEJ", "The SCEJ territory")]
		public static string SCEJ = "SCEJ";

		/// <summary>
		/// The BELRAVELAsia territory
		/// </summary>
		[LanvalioFieldDoc("BELRAVELAsia", "The BELRAVELAsia territory")]
		public static string BELRAVELAsia = "BELRAVELAsia";
	}
}
