// Stand-in for the ActiveRecord base type (Castle.ActiveRecord). The callers use it only as the key
// of the default configuration section (the one that holds the NHibernate settings).
namespace Castle.ActiveRecord
{
	public abstract class ActiveRecordBase
	{
	}
}
