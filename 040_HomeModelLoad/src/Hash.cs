/*
 * Names fixed 32-bit hashes of texture slots, vertex inputs, material types and shader parameters,
 * most with the hashed name beside them. Most values repeat entries in HashMap's constructor, so
 * code can compare raw hashes against these constants and HashMap can turn them back into text.
 */
namespace Home.Model.Load {
	public class Hash {
		/// <summary>
		/// Texture slot names; LoadModelHem assigns colourMap, normalMap and specularMap, in that
		/// order, to the three textures of every material it builds.
		/// </summary>
		public const uint kHash_colourMap     = 1690455512; // 'colourMap'
		public const uint kHash_normalMap     = 3389193721; // 'normalMap'
		public const uint kHash_specularMap   = 3183652804; // 'specularMap'
		public const uint kHash_lighting0Map  = 3711505106; // 'lighting0Map'
		public const uint kHash_lighting1Map  = 1703245239; // 'lighting1Map'
		public const uint kHash_lighting2Map  = 1999690329; // 'lighting2Map'
        public const uint kHash_emissiveMap   = 2672683286; // 'emissiveMap'
        public const uint kHash_envMap        = 720618384; // 'envMap'
		public const uint kHash_alphaMap      = 3218158144; // 'alphaMap'

		/// <summary>
		/// Vertex input names; HashMap registers these values under dotted names such as
		/// IN.position, and LoadModelHem tags its six vertex streams with position, texCoord,
		/// tangent, normal, blendWeights and blendIndices.
		/// </summary>
		public const uint kHash_IN_position = 3493018823;
		public const uint kHash_IN_normal = 1477772628;
		public const uint kHash_IN_texCoord = 2375254843;
		public const uint kHash_IN_tangent = 1023461252;
		public const uint kHash_IN_blendIndices = 1821394316;
		public const uint kHash_IN_blendWeights = 1987390895;
		public const uint kHash_IN_ice = 4115293889;
		public const uint kHash_IN_lom = 1374642964;
		public const uint kHash_IN_rad0 = 1472773469;
		public const uint kHash_IN_rad1 = 550473163;
		public const uint kHash_IN_rad2 = 3116817521;
		
		/// <summary>
		/// Material type names; water and emissive have no HashMap entry, so its indexer prints
		/// them as hexadecimal instead of a name.
		/// </summary>
		public const uint kHash_default     = 480378656; //'default'
		public const uint kHash_glass       = 3878961312; //'glass'
        public const uint kHash_skin        = 4253456353; //'skin'
		public const uint kHash_water       = 80538405; //'water'
        public const uint kHash_hair        = 1661509350; // 'hair'
        public const uint kHash_emissive    = 51368859; // 'emissive'
		public const uint kHash_blend       = 1415745239; // 'blend'
        public const uint kHash_prelit      = 1752150156; // 'prelit'
        public const uint kHash_prelit_blend = 3428031853; // 'prelit_blend'
        public const uint kHash_prelit_default = 2251645181; // 'prelit_default'
        public const uint kHash_prelit_glass = 2131055386; // 'prelit_glass'

        /// <summary>
        /// None of these three has a HashMap entry either.
        /// </summary>
        public const uint kHash_prelitDataFlags = 2274940813; // 'prelitDataFlags'
        public const uint kHash_tprelit_sm = 2067216282; // 'tprelit_sm'
		public const uint kHash_vprelit_sm = 2143479719; // 'vprelit_sm'

		public const uint kHash_reflectPlaneW = 3318086630; // 'reflectPlaneW'
		public const uint kHash_reflectPlaneX = 1434117751; // 'reflectPlaneX'
		public const uint kHash_reflectPlaneY = 578672353; // 'reflectPlaneY'
		public const uint kHash_reflectPlaneZ = 3144976219; // 'reflectPlaneZ'

        public const uint kHash_refractMap = 948485401; // 'refractMap'

        public const uint kHash_rightarm = 1433873518; // 'rightarm'

        /// <summary>
        /// The rtReflect and fresnel groups below also appear in HashMap with the same values.
        /// </summary>
        public const uint kHash_rtReflectCharacters = 1686617535; // 'rtReflectCharacters'
        public const uint kHash_rtReflectDeferred   = 2848751088; // 'rtReflectDeferred'
        public const uint kHash_rtReflectParticles  = 3006985764; // 'rtReflectParticles'
        public const uint kHash_rtReflectSize       = 2672042179; // 'rtReflectSize'

        public const uint kHash_fresnelPower = 3562794045; // 'fresnelPower'
        public const uint kHash_fresnelBias = 4128062513; // 'fresnelBias'
        public const uint kHash_fresnelScale = 2476197913; // 'fresnelScale'
    }
}
