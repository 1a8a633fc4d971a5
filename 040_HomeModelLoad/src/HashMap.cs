/*
 * Keeps a two-way lookup between 32-bit hashes and the names they stand for, filled from a fixed
 * table at construction. The two indexers translate in each direction and return a fallback
 * instead of throwing when a key is unknown.
 */
using System.Collections.Generic;

namespace Home.Model.Load {
    public class HashMap {
        /// <summary>
        /// Both dictionaries hold the same pairs in opposite directions; AddEntry is what keeps
        /// them in step.
        /// </summary>
        private Dictionary<string, uint> stringMap;
        private Dictionary<uint, string> hashMap;

        public HashMap() {
            stringMap = new Dictionary<string, uint>();
            hashMap = new Dictionary<uint, string>();

			// The values equal the Hash constants of the same names, except the vertex inputs,
			// which are stored here with a dot as in IN.position; IN.blendColour has no Hash
			// constant.
			AddEntry(1690455512u, "colourMap");
			AddEntry(3389193721u, "normalMap");
			AddEntry(3183652804u, "specularMap");
			AddEntry(3711505106u, "lighting0Map");
			AddEntry(1703245239u, "lighting1Map");
			AddEntry(1999690329u, "lighting2Map");
            AddEntry(2672683286u, "emissiveMap");
            AddEntry(720618384u, "envMap");
			AddEntry(3218158144u, "alphaMap");

			AddEntry(3493018823u, "IN.position");
			AddEntry(1477772628u, "IN.normal");
			AddEntry(2375254843u, "IN.texCoord");
			AddEntry(1023461252u, "IN.tangent");
			AddEntry(1821394316u, "IN.blendIndices");
			AddEntry(1987390895u, "IN.blendWeights");
			AddEntry(4115293889u, "IN.ice");
			AddEntry(1374642964u, "IN.lom");
			AddEntry(1472773469u, "IN.rad0");
			AddEntry(550473163u, "IN.rad1");
			AddEntry(3116817521u, "IN.rad2");
			AddEntry(4106722453u, "IN.blendColour");

			AddEntry(480378656u, "default");
            AddEntry(3878961312u, "glass");
            AddEntry(1415745239u, "blend");
            AddEntry(1661509350u, "hair");
            AddEntry(4253456353u, "skin");

            AddEntry(1752150156u, "prelit");
            AddEntry(3428031853u, "prelit_blend");
            AddEntry(2251645181u, "prelit_default");
            AddEntry(2131055386u, "prelit_glass");

            AddEntry(3318086630u, "reflectPlaneW");
            AddEntry(1434117751u, "reflectPlaneX");
            AddEntry(578672353u, "reflectPlaneY");
            AddEntry(3144976219u, "reflectPlaneZ");

            AddEntry(948485401u, "refractMap");

            AddEntry(1433873518u, "rightarm");

            AddEntry(1686617535u, "rtReflectCharacters");
            AddEntry(2848751088u, "rtReflectDeferred");
            AddEntry(3006985764u, "rtReflectParticles");
            AddEntry(2672042179u, "rtReflectSize");

            AddEntry(3562794045u, "fresnelPower");
            AddEntry(4128062513u, "fresnelBias");
            AddEntry(2476197913u, "fresnelScale");
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, so each name and each hash
        /// may be added only once.
        /// </summary>
        public void AddEntry(uint hash, string s) {
            stringMap.Add(s, hash);
			hashMap.Add(hash, s);
		}

		public string this[uint hash] {
			get {
				if (hashMap.ContainsKey(hash)) {
					return hashMap[hash];
                }
                // Unknown hashes print as 0x plus unpadded uppercase hex, so 255 becomes 0xFF.
                return "0x" + hash.ToString("X");
            }
		}

		public uint this[string s] {
			get {
				if (stringMap.ContainsKey(s)) {
					return stringMap[s];
                }
                // Unknown names yield this fixed value rather than an exception.
                return 2148028673u; // 'kInvalid'
            }
        }
    }
}
