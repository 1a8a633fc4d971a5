using Aga.Controls.Tree;

namespace Home.Project
{
	/// <summary>
	///  Interface defining a base class for saving a project (hdkproj) file
	/// </summary>
	public interface IProjectWriter
	{
		void Save(Home.Project.Project prj);
	}
}
