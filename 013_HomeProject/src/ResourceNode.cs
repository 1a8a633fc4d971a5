/*
 * A project tree node for a resources section, shown with the Resources icon; Clone copies Src and
 * Uuid, then the base node data through BaseClone.
 */
using System;

namespace Home.Project
{
	[Serializable]
	public class ResourceNode : Node
	{
		public ResourceNode()
		{
			this.ImageIndex = (int)ImageType.Resources;
			this.SelectedImageIndex = this.ImageIndex;
		}

		public override object Clone()
		{
			ResourceNode resourceNode = new ResourceNode();
			resourceNode.Src = this.Src;
			resourceNode.Uuid = this.Uuid;

			// Clone node data
			this.BaseClone(resourceNode);

			// Return resource node
			return resourceNode;
		}
	}
}
