using Home.Core;
using Home.Scripting.Attributes;
using System.Linq;

namespace LanvalioApi.Data.Scene
{
	/**
	\ingroup scene
	\lanvalio_class{1.70, SceneTypes, Lists all of the scene types}
	*/
	[LANVALIOLibrary("Scene")]
	[LanvalioAccess(LanvalioAccessType.ThirdParty)]
	[LanvalioAuthor("author@devkit.example")]
	[LanvalioClassDoc("SceneTypes", "Lists all of the scene types")]
	[LanvalioVersion("1.70")]
	[LanvalioSeeAlso(typeof(HomeScene))]
	public static class SceneTypes
	{
		/** \lanvalio_field{Public, The Public Space scene type} */ [LanvalioFieldDoc("Public", "The Public Space scene type")] public static string Public = "Public";
		/** \lanvalio_field{Personal, The Personal Space scene type} */ [LanvalioFieldDoc("Personal", "The Personal Space scene type")] public static string Personal = "Personal";
		/** \lanvalio_field{ClubHouse, The Club House scene type} */ [LanvalioFieldDoc("ClubHouse", "The Club House scene type")] public static string ClubHouse = "ClubHouse";
		/** \lanvalio_field{Game16, The Game Space (16 Players) scene type} */ [LanvalioFieldDoc("Game16", "The Game Space (16 Players) scene type")] public static string Game16 = "Game16";
		/** \lanvalio_field{Game32, The Game Space (32 Players) scene type} */ [LanvalioFieldDoc("Game32", "The Game Space (32 Players) scene type")] public static string Game32 = "Game32";
		/** \lanvalio_field{Game60, The Game Space (60 Players) scene type} */ [LanvalioFieldDoc("Game60", "The Game Space (60 Players) scene type")] public static string Game60 = "Game60";
		/** \lanvalio_field{PublicNoVideo, The Public Space (No Video) scene type} */ [LanvalioFieldDoc("PublicNoVideo", "The Public Space (No Video) scene type")] public static string PublicNoVideo = "PublicNoVideo";
		/** \lanvalio_field{Video, The Video Space scene type} */ [LanvalioFieldDoc("Video", "The Video Space scene type")] public static string Video = "Video";
		/** \lanvalio_field{PersonalVideo, The Personal Video Space scene type} */ [LanvalioFieldDoc("PersonalVideo", "The Personal Video Space scene type")] public static string PersonalVideo = "PersonalVideo";
		/** \lanvalio_field{PersonalNoVideo, The Personal Space (No Video) scene type} */ [LanvalioFieldDoc("PersonalNoVideo", "The Personal Space (No Video) scene type")] public static string PersonalNoVideo = "PersonalNoVideo";
		/** \lanvalio_field{ArcadeSpace, The Arcade Space scene type} */ [LanvalioFieldDoc("ArcadeSpace", "The Arcade Space scene type")] public static string ArcadeSpace = "ArcadeSpace";		

		/// <summary>
		/// Maps a script-facing name, such as a SceneTypes value, onto the config's scene type key
		/// by a case-insensitive match on ExportName.
		/// </summary>
		internal static Home.Core.SceneType ConvertToConfigSceneType(string sceneType)
		{
			string sceneTypeToConvert = sceneType.ToLower();
			// Single() throws if no supported type or more than one has this export name, so an
			// unknown or ambiguous sceneType fails here instead of passing on a default; a null
			// sceneType fails earlier, at ToLower.
			return Config.Instance.SupportedSceneTypes.Where(kvp => kvp.Value.ExportName.ToLower() == sceneTypeToConvert).Select(kvp => kvp.Key).Single();
		}
	}
}
