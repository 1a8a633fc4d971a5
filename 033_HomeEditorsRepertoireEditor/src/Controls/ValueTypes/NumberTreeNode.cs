/*
 * A tree row that holds one float, read and edited through Value.
 */
namespace Home.Editors.RepertoireEditor.Controls.ValueTypes
{
	public class NumberTreeNode : Aga.Controls.Tree.Node
	{
		private float m_value;
		public NumberTreeNode(float value)
		{
			this.m_value = value ;
		}
		public float Value
		{
			get{return m_value;}
			set{m_value=value;}
		}
	}
}
