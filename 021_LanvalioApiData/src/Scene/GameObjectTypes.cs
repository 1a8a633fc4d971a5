using Home.Scripting.Attributes;

namespace LanvalioApi.Data.Scene
{
	/**
	\ingroup scene
	\lanvalio_class{1.60, GameObjectTypes, Lists all of the game object types}
	*/
	[LANVALIOLibrary("Scene")]
	[LanvalioAccess(LanvalioAccessType.ThirdParty)]
	[LanvalioAuthor("author@devkit.example")]
	[LanvalioClassDoc("GameObjectTypes", "Lists all of the game object types")]
	[LanvalioVersion("1.60")]
	[LanvalioSeeAlso(typeof(HomeScene), typeof(GameObject))]
	public static class GameObjectTypes
	{
		/** \lanvalio_field{CollisionFile, The 'collisionFileType' game object} */ [LanvalioFieldDoc("CollisionFile", "The 'collisionFileType' game object")] public static string CollisionFile = "collisionFileType";
		/** \lanvalio_field{Entity, The 'entityType' game object} */ [LanvalioFieldDoc("Entity", "The 'entityType' game object")] public static string Entity = "entityType";
		/** \lanvalio_field{EnvironmentMap, The 'envMapFileType' game object} */ [LanvalioFieldDoc("EnvironmentMap", "The 'envMapFileType' game object")] public static string EnvironmentMap = "envMapFileType";
		/** \lanvalio_field{EyeEnvironmentMap, The 'eyeEnvMapFileType' game object} */ [LanvalioFieldDoc("EyeEnvironmentMap", "The 'eyeEnvMapFileType' game object")] public static string EyeEnvironmentMap = "eyeEnvMapFileType";
		/** \lanvalio_field{ProbeFile, The 'probeFileType' game object} */ [LanvalioFieldDoc("ProbeFile", "The 'probeFileType' game object")] public static string ProbeFile = "probeFileType";
		/** \lanvalio_field{AtmosphereFile, The 'atmosFileType' game object} */ [LanvalioFieldDoc("AtmosphereFile", "The 'atmosFileType' game object")] public static string AtmosphereFile = "atmosFileType";
		/** \lanvalio_field{Model, The 'modelType' game object} */ [LanvalioFieldDoc("Model", "The 'modelType' game object")] public static string Model = "modelType";
		/** \lanvalio_field{SkinEnvironmentMap, The 'skinEnvMapFileType' game object} */ [LanvalioFieldDoc("SkinEnvironmentMap", "The 'skinEnvMapFileType' game object")] public static string SkinEnvironmentMap = "skinEnvMapFileType";

		/** \lanvalio_field{DefaultFurniturePoint, The 'defaultFurniturePointType' game object} */ [LanvalioFieldDoc("DefaultFurniturePoint", "The 'defaultFurniturePointType' game object")] public static string DefaultFurniturePoint = "defaultFurniturePointType";
		/** \lanvalio_field{Seat, The 'seatType' game object} */ [LanvalioFieldDoc("Seat", "The 'seatType' game object")] public static string Seat = "seatType";
		/** \lanvalio_field{SeatArea, The 'sitDownGameType' game object} */ [LanvalioFieldDoc("SeatArea", "The 'sitDownGameType' game object")] public static string SeatArea = "sitDownGameType";
		/** \lanvalio_field{PictureHook, The 'pictureHookType' game object} */ [LanvalioFieldDoc("PictureHook", "The 'pictureHookType' game object")] public static string PictureHook = "pictureHookType";
		/** \lanvalio_field{SpawnPoint, The 'spawnPointType' game object} */ [LanvalioFieldDoc("SpawnPoint", "The 'spawnPointType' game object")] public static string SpawnPoint = "spawnPointType";
		/** \lanvalio_field{Script, The 'scriptType' game object} */ [LanvalioFieldDoc("Script", "The 'scriptType' game object")] public static string Script = "scriptType";
		/** \lanvalio_field{EmbeddedObject, The 'sceneObjectType' game object} */ [LanvalioFieldDoc("EmbeddedObject", "The 'sceneObjectType' game object")] public static string EmbeddedObject = "sceneObjectType";

		/** \lanvalio_field{Screen, The 'videoScreenType' game object} */ [LanvalioFieldDoc("Screen", "The 'videoScreenType' game object")] public static string Screen = "videoScreenType";
		/** \lanvalio_field{ClubBulletinScreen, The 'ClubBulletinType' game object} */ [LanvalioFieldDoc("ClubBulletinScreen", "The 'ClubBulletinType' game object")] public static string ClubBulletinScreen = "ClubBulletinType";
		/** \lanvalio_field{ScreenLinksFile, The 'screenLinksFileType' game object} */ [LanvalioFieldDoc("ScreenLinksFile", "The 'screenLinksFileType' game object")] public static string ScreenLinksFile = "screenLinksFileType";

		/** \lanvalio_field{ArcadeGame, The 'arcadeGameType' game object} */ [LanvalioFieldDoc("ArcadeGame", "The 'arcadeGameType' game object")] public static string ArcadeGame = "arcadeGameType";
		/** \lanvalio_field{MiniGame, The 'luaGameType' game object} */ [LanvalioFieldDoc("MiniGame", "The 'luaGameType' game object")] public static string MiniGame = "luaGameType";

		/** \lanvalio_field{AmbientSound, The 'ambientSoundType' game object} */ [LanvalioFieldDoc("AmbientSound", "The 'ambientSoundType' game object")] public static string AmbientSound = "ambientSoundType";
		/** \lanvalio_field{SphereEmitter, The 'sphereEmitterType' game object} */ [LanvalioFieldDoc("SphereEmitter", "The 'sphereEmitterType' game object")] public static string SphereEmitter = "sphereEmitterType";
		/** \lanvalio_field{CubeEmitter, The 'cubeEmitterType' game object} */ [LanvalioFieldDoc("CubeEmitter", "The 'cubeEmitterType' game object")] public static string CubeEmitter = "cubeEmitterType";
		/** \lanvalio_field{ConeEmitter, The 'coneEmitterType' game object} */ [LanvalioFieldDoc("ConeEmitter", "The 'coneEmitterType' game object")] public static string ConeEmitter = "coneEmitterType";
		/** \lanvalio_field{CylinderEmitter, The 'cylinderEmitterType' game object} */ [LanvalioFieldDoc("CylinderEmitter", "The 'cylinderEmitterType' game object")] public static string CylinderEmitter = "cylinderEmitterType";
		/** \lanvalio_field{ConePointSound, The 'conePointSoundType' game object} */ [LanvalioFieldDoc("ConePointSound", "The 'conePointSoundType' game object")] public static string ConePointSound = "conePointSoundType";
		/** \lanvalio_field{CubePointSound, The 'cubePointSoundType' game object} */ [LanvalioFieldDoc("CubePointSound", "The 'cubePointSoundType' game object")] public static string CubePointSound = "cubePointSoundType";
		/** \lanvalio_field{CylinderPointSound, The 'cylinderPointSoundType' game object} */ [LanvalioFieldDoc("CylinderPointSound", "The 'cylinderPointSoundType' game object")] public static string CylinderPointSound = "cylinderPointSoundType";
		/** \lanvalio_field{SpherePointSound, The 'spherePointSoundType' game object} */ [LanvalioFieldDoc("SpherePointSound", "The 'spherePointSoundType' game object")] public static string SpherePointSound = "spherePointSoundType";
		/** \lanvalio_field{SoundBank, The 'soundBankType' game object} */ [LanvalioFieldDoc("SoundBank", "The 'soundBankType' game object")] public static string SoundBank = "soundBankType";
		/** \lanvalio_field{SoundPortal, The 'soundPortalType' game object} */ [LanvalioFieldDoc("SoundPortal", "The 'soundPortalType' game object")] public static string SoundPortal = "soundPortalType";
		/** \lanvalio_field{SoundZone, The 'soundZone2Type' game object} */ [LanvalioFieldDoc("SoundZone", "The 'soundZone2Type' game object")] public static string SoundZone = "soundZone2Type";

		/** \lanvalio_field{ChangeEventBoxTrigger, The 'changeEventBoxRegionType' game object} */ [LanvalioFieldDoc("ChangeEventBoxTrigger", "The 'changeEventBoxRegionType' game object")] public static string ChangeEventBoxTrigger = "changeEventBoxRegionType";
		/** \lanvalio_field{ChangeEventTrigger, The 'regionType' game object} */ [LanvalioFieldDoc("ChangeEventTrigger", "The 'regionType' game object")] public static string ChangeEventTrigger = "regionType";
		/** \lanvalio_field{ParticleEffect, The 'ATGParticleEffectType' game object} */ [LanvalioFieldDoc("ParticleEffect", "The 'ATGParticleEffectType' game object")] public static string ParticleEffect = "ATGParticleEffectType";
		/** \lanvalio_field{GameObjectGroup, The 'GameObjectGroup' game object} */ [LanvalioFieldDoc("GameObjectGroup", "The 'GameObjectGroup' game object")] public static string GameObjectGroup = "gameObjectGroupType";
	}
}
