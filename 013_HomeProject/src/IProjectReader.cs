using Home.Object;
using Aga.Controls.Tree;
namespace Home.Project
{
	/// <summary>
	///  Interface defining a base class for reading and populating a project (hdkproj) file
	/// </summary>
	public interface IProjectReader
	{
		Project Read(string projectPath);
		bool HasErrors { get; }
		int ErrorCount { get;}
	}
}
