/*
 * Abstracts checking that a file exists and moving a file from src to dest.
 */
namespace Home.Project.View.Interfaces
{
   public interface IFile
    {
         bool Exists(string path);
         bool Move(string src, string dest);
    }
}
