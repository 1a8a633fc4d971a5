/*
 * A project tree node for a scene, shown with the Scene icon.
 */
using System;

namespace Home.Project
{
	[Serializable]
	public class SceneNode : Node
	{
		public SceneNode()
		{
			this.ImageIndex = (int)ImageType.Scene;
			this.SelectedImageIndex = this.ImageIndex;
		}
	}
}
