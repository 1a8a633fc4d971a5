/*
 * Maps each requirement Category to the heading text shown for it.
 */
namespace LanvalioDiagnosticsDialog.Requirements
{
	public class CategoryHelpers
	{
		public static string GetCategoryText(Category category)
		{
			switch(category)
			{
				case Category.Windows: return "Windows Components";
				case Category.DCC: return "Modelling Applications And Plugins";
				case Category.Misc: return "Miscellaneous";
				// Any other category gets an empty heading instead of an error.
				default:
					return "";
			}
		}
	}
}
