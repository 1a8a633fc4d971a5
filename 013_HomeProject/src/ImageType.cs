/*
 * Lists the icons used for project tree nodes, each member tagged through StringValueAttribute
 * with the embedded resource name of its image. Node constructors cast a member to int and use it
 * as the image index, so reordering the members, which start at Folder = 0, changes the index each
 * node type shows. Several members share one image, such as Folder and Resources.
 */
using System;

using Home.Core;   // prerequisite stringvalue attribute library
using Home.Core.Attributes;

namespace Home.Project
{
	[Serializable]
	public enum ImageType
	{
		[StringValueAttribute("Home.Project.View.Resources.folder.png")]
		Folder = 0,
		[StringValueAttribute("Home.Project.View.Resources.brick.png")]
		Object,
		[StringValueAttribute("Home.Project.View.Resources.scene.png")]
		Scene,
		[StringValueAttribute("Home.Project.View.Resources.stop.png")]
		Dirty,
		[StringValueAttribute("Home.Project.View.Resources.document.png")]
		Document,
		[StringValueAttribute("Home.Project.View.Resources.alarm.png")]
		Broken,
		[StringValueAttribute("Home.Project.View.Resources.folder.png")]
		Resources,
		[StringValueAttribute("Home.Project.View.Resources.bricks.png")]
		Project,
		[StringValueAttribute("Home.Project.View.Resources.new.png")]
		New,
		[StringValueAttribute("Home.Project.View.Resources.package.png")]
		Package,
		[StringValueAttribute("Home.Project.View.Resources.dynamite.png")]
		CouldntLoad,
		[StringValueAttribute("Home.Project.View.Resources.scene.png")]
		TemplateMismatch,
		[StringValueAttribute("Home.Project.View.Resources.stop.png")]
		Different,
		[StringValueAttribute("Home.Project.View.Resources.dynamite.png")]
		MissingFile,
		[StringValueAttribute("Home.Project.View.Resources.document.png")]
		File,
	}

}
