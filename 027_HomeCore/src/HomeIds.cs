using System;
using System.Xml;
using System.Collections.Generic;

namespace Home.Core
{
	/// <summary>
	/// Work with the HomeIds document.
	/// </summary>
	public class HomeIdsDoc
	{
		static private XmlDocument ms_doc; // Document cache.

		/// <summary>
		/// Loads the HomeIds XML document.
		/// </summary>
		/// <returns>HomeIds.xml (as an XmlDocument instance).</returns>
		static public XmlDocument Get() {
			if(ms_doc == null) {
				// The path is loaded only once per process. Later edits to the file, or changes to
				// the tools root, are not picked up.
				string homeIdsXmlPath = PathUtils.GetToolsRoot() + "/config/HomeIds.xml";
				ms_doc = new XmlDocument();
				// Will throw an exception if it can't locate the Xml file.
				ms_doc.Load(homeIdsXmlPath);
			}
			return ms_doc;
		}//end
	}//end

	/// <summary>
	/// Work with the Localisation document.
	/// </summary>
	public class LocalisationDoc
	{
		static private XmlDocument ms_doc; // Document cache.

		/// <summary>
		/// Loads the Localisation XML document.
		/// </summary>
		/// <returns>Localisation.xml (as an XmlDocument instance).</returns>
		static public XmlDocument Get()
		{
			if(ms_doc == null) {
				string localisationXmlPath = PathUtils.GetToolsRoot() + "/config/Localisation.xml";
				ms_doc = new XmlDocument();
				// Will throw an exception if it can't locate the Xml file.
				ms_doc.Load(localisationXmlPath);
			}
			return ms_doc;
		}//end
	}//end

	/// <summary>
	/// Work with the HomeIds document.  
	/// </summary>
	public class HomeIds
	{
		/// <summary>
		/// These are the two argument strings for XPath translate(), which lower-cases ASCII
		/// letters only. Ids are compared case-insensitively by lower-casing both the attribute and
		/// the key, and letters outside A to Z are compared exactly.
		/// </summary>
		private const string TranslateToLower = "'ABCDEFGHIJKLMNOPQRSTUVWXYZ', 'abcdefghijklmnopqrstuvwxyz'";

		// UUIDs for rigs - see GetRigKvpList().
		public const string RigUuidMale = "00000000-00000000-00000010-00000000";
		public const string RigUuidFemale = "00000000-00000000-00000010-00000001";

		private enum CharacterCase {Upper, Lower, Original};
		
		static private List<string> GetValues(string xpath, CharacterCase characterCase) 
		{
			// xpath must select attribute nodes. node.Value is null for element nodes, and ToLower
			// or ToUpper would then throw.
			XmlNodeList nodeList = HomeIdsDoc.Get().SelectNodes(xpath);
			List<string> valueList = new List<string>();
			
			foreach(XmlNode node in nodeList)
			{
				switch(characterCase)
				{
					case CharacterCase.Lower:
						valueList.Add(node.Value.ToLower());
						break;
					case CharacterCase.Upper:
						valueList.Add(node.Value.ToUpper());
						break;
					case CharacterCase.Original:
						valueList.Add(node.Value);
						break;
				}
			}
			
			return(valueList);
		}//end

		static private string GetValue(string xpath, CharacterCase characterCase) 
		{
			List<string> values = GetValues(xpath, characterCase);
			// When several nodes match, only the first in document order is returned. No match
			// gives null.
			if(values.Count == 0) return null;
			return(values[0]);
		}//end
		
		// Nodes CharComps/CharComp - returns IDs.

		/// <summary>
		/// Get a list of all the valid CharComp IDs.
		/// </summary>
		/// <param name="characterCase">Return attributes either in CharacterCase.Lower or CharacterCase.Original.</param>
		/// <returns>The valid CharComp IDs.</returns>
		static private List<string> GetComponentIds(CharacterCase characterCase)
		{
			return(GetValues("/HomeIds/CharComps/CharComp/@id", characterCase));
		}//end

		/// <summary>
		/// Gets a list of body CharComp IDs.
		/// </summary>
		/// <param name="characterCase">Return attributes either in CharacterCase.Lower or CharacterCase.Original.</param>
		/// <returns>The valid CharComp IDs.</returns>
		static private List<string> GetBodyComponentIds(CharacterCase characterCase)
		{
			return(GetValues("/HomeIds/CharComps/CharComp[@category='body']/@id", characterCase));
		}//end
		
		/// <summary>
		/// Gets a list of face CharComp IDs.
		/// </summary>
		/// <param name="characterCase">Return attributes either in CharacterCase.Lower or CharacterCase.Original.</param>
		/// <returns>The valid CharComp IDs.</returns>
		static private List<string> GetFaceComponentIds(CharacterCase characterCase)
		{
			return(GetValues("/HomeIds/CharComps/CharComp[@category='face']/@id", characterCase));
		}//end
		
		// Nodes CharRigs/CharRig - returns IDs.

		/// <summary>
		/// Get a list of all the valid CharRig IDs.
		/// </summary>
		/// <param name="characterCase">Return attributes either in CharacterCase.Lower or CharacterCase.Original.</param>
		/// <returns>The valid CharRig IDs.</returns>
		static private List<string> GetRigIds(CharacterCase characterCase)
		{
			return(GetValues("/HomeIds/CharRigs/CharRig/@id", characterCase));
		}//end


		// Attributes related to CharComp objects.


		/// <summary>
		/// Get the alt of a charcomp from its ID.
		/// </summary>
		/// <param name="id">The componentID to look up the alt for.</param>
		/// <returns>The alt of the charcomp, or <c>null</c> if no comp with that ID was found.</returns>
		static public string GetComponentAltFromId(string id)
		{
			try
			{
				// The id is placed inside single quotes in the XPath, so an id containing a quote
				// makes the expression invalid. Here that error, and a null id, come back as null.
				string xpath = string.Format("/HomeIds/CharComps/CharComp[translate(@id, {0}) ='{1}']/@alt",
					TranslateToLower, id.ToLower());
				return(GetValue(xpath, CharacterCase.Original));
			}
			catch(Exception)
			{
				return null;
			}
		}//end

		/// <summary>
		/// Get the defaultchips of a charcomp from its ID.
		/// </summary>
		/// <param name="id">The componentID to look up the defaultchips for.</param>
		/// <returns>The defaultchips of the charcomp, or NULL if no comp with that ID was found.</returns>
		static public string GetComponentDefaultChipsFromId(string id)
		{
			// Unlike GetComponentAltFromId, this lookup has no catch. A null id or an invalid
			// XPath throws.
			string xpath = string.Format("/HomeIds/CharComps/CharComp[translate(@id, {0}) ='{1}']/@defaultchips",
				TranslateToLower, id.ToLower());
			return(GetValue(xpath, CharacterCase.Original));
		}//end
	
		/// <summary>
		/// Get the slots of a charcomp from its ID.
		/// </summary>
		/// <param name="id">The componentID to look up the slots for.</param>
		/// <returns>The slots of the charcomp, or NULL if no comp with that ID was found.</returns>
		static public string GetComponentSlotsFromId(string id)
		{
			string xpath = string.Format("/HomeIds/CharComps/CharComp[translate(@id, {0}) ='{1}']/@slots",
				TranslateToLower, id.ToLower());
			return(GetValue(xpath, CharacterCase.Original));
		}//end
		
		/// <summary>
		/// Get the Component ID from its alt.
		/// </summary>
		/// <param name="alt">The component alt to look up the ID for.</param>
		/// <returns>The ID of the charcomp, or NULL if no comp with that alt was found.</returns>
		static public string GetComponentIdFromAlt(string alt)
		{
			string xpath = string.Format("/HomeIds/CharComps/CharComp[translate(@alt, {0}) ='{1}']/@id",
				TranslateToLower, alt.ToLower());
			return(GetValue(xpath, CharacterCase.Original));
		}//end


		// Nodes FurnAppliances/FurnAppliance - returns IDs.

		/// <summary>
		/// Gets all the specified Furniture Appliances.
		/// </summary>
		/// <returns>All the known FurnAppliance ids</returns>
		static public List<string> GetFurnitureApplianceIds()
		{
			return(GetValues("/HomeIds/FurnAppliances/FurnAppliance/@id", CharacterCase.Original));
		}//end

		/// <summary>
		/// Gets all the specified Furniture Categories
		/// </summary>
		/// <returns>All the known FurnCategory ids</returns>
		static public List<string> GetFurnitureCategoryIds()
		{
			return(GetValues("/HomeIds/FurnCategories/FurnCategory/@id", CharacterCase.Original));
		}//end



		// Wrappers around some of the above methods, with better return values for general use.


		/// <summary>
		/// Gets all the specified body Components.
		/// </summary>
		/// <returns>Specified body Components.</returns>
		static public List<string> GetBodyComponentIds()
		{
			return(GetBodyComponentIds(CharacterCase.Original));
		}

		/// <summary>
		/// Gets all the specified face Components.
		/// </summary>
		/// <returns>Specified face Components.</returns>
		static public List<string> GetFaceComponentIds()
		{
			return(GetFaceComponentIds(CharacterCase.Original));
		}

		/// <summary>
		/// Gets all the specified body or face Components.
		/// </summary>
		/// <returns>Specified body or face Components.</returns>
		static public List<string> GetComponentIds()
		{
			List<string> list = new List<string>();
			list.AddRange(GetBodyComponentIds());
			list.AddRange(GetFaceComponentIds());
			return(list);
		}

		/// <summary>
		/// Gets all the specified rigs.
		/// </summary>
		/// <returns>Specified rigs.</returns>
		static public List<string> GetRigIds()
		{
			return(GetRigIds(CharacterCase.Original));
		}

		/// <summary>
		/// A component with no slots attribute is treated as taking up a single slot named after
		/// itself.
		/// </summary>
		static public string[] GetComponentSlots(string componentId)
		{
			string slots = GetComponentSlotsFromId(componentId);
			if(slots == null)
			{
				return new string[] { componentId };
			}
			// The slots attribute is a space-separated list. For example, "Hat Hair" gives two
			// entries.
			return slots.Split(" ".ToCharArray());
		}

		/// <summary>
		/// Gets all Component alts. The returned collection is a dictionary, with the semantic as the key and the text as the value.
		/// </summary>
		/// <returns>Dictionary containing all component alts.</returns>
		static public Dictionary<string, string> GetComponentLocalisationAlts()
		{
			// This XPath query gets all the English Phrase elements of the Component page.
			// See Localisation.xml for more clarification.
			string xpath = "/Localisation/Regions/Region[@name=\"English\"]/Tools/Tool[@name=\"ObjectOptions\"]/Dictionary/Page[@name=\"Component\"]/Phrases/Phrase";
			// Only English phrases of the Component page are read. Each Phrase is expected to have
			// an element as its first child, whose text becomes the value.
			XmlNodeList phraseNodes = LocalisationDoc.Get().SelectNodes(xpath);
			Dictionary<string, string> alts = new Dictionary<string, string>();
	
			// Loop through each Phrase element, keyed by the element's semantic.
			foreach(XmlElement phraseElement in phraseNodes)
			{
				string semantic = phraseElement.GetAttribute("semantic");
				string alt = (phraseElement.FirstChild as XmlElement).InnerText;
				// Dictionary.Add throws if two Phrase elements share the same semantic attribute.
				alts.Add(semantic, alt);
			}

			return alts;
		}//end



		// Methods related to CharComp and CharRig IDs.

		static public bool IsBodyComponentId(string id) 
		{
			// The comparison is case-sensitive. IsRigId, below, ignores case.
			return GetBodyComponentIds(CharacterCase.Original).Contains(id);
		}//end

		static public bool IsFaceComponentId(string id)
		{
			return GetFaceComponentIds(CharacterCase.Original).Contains(id);
		}

		static public bool IsComponentId(string id) 
		{
			return GetComponentIds(CharacterCase.Original).Contains(id);
		}//end

		static public bool IsRigId(string id) 
		{
			// Both sides are lower-cased, so rig ids match regardless of case.
			return GetRigIds(CharacterCase.Lower).Contains(id.ToLower());
		}//end
		
		/// <summary>
		/// Get Slots that only contain one Component.
		/// </summary>
		/// <returns>All Atomic Component Slots </returns>
		static public List<string> GetAtomicComponentSlots()
		{
			
			List<string> atomicComponentSlots = new List<string>();
	
			// Body ids come first, then face ids. An id found in both categories is checked twice.
			foreach(string componentId in GetComponentIds())
			{
				if(GetComponentSlots(componentId).Length == 1)
				{
					atomicComponentSlots.Add(componentId);
				}
			}
			return atomicComponentSlots;
		}//end
		
		/// <summary>
		/// Gets a Unique Effective Slot from a Slot.
		/// </summary>
		/// <param name="slot">Slot name.</param>
		static public string GetEffectiveSlot(string slot)
		{
			// Hat and hair are merged into one effective slot, so only one of the two can be used
			// at a time. The comparison ignores case, but any other slot is returned with its
			// original case.
			if((slot.ToLower() == "hat") || (slot.ToLower() == "hair"))
			{
				return "hat/hair";
			}
			return slot;
		}//end
		
		/// <summary>
		/// Gets all the valid Unique Effective Slots.
		/// </summary>
		static public List<string> GetEffectiveSlots()
		{
			
			List<string> effectiveSlots = new List<string>();
			string effectiveSlot;
	
			foreach(string atomicSlot in GetAtomicComponentSlots())
			{
				effectiveSlot = GetEffectiveSlot(atomicSlot);
				// Keeps the first time each effective slot is seen, so the result has no
				// duplicates and preserves the order of GetAtomicComponentSlots.
				if(!effectiveSlots.Contains(effectiveSlot))
				{
					effectiveSlots.Add(effectiveSlot);
				}
			}
			return effectiveSlots;
		}//end
		
		/// <summary>
		/// Determines whether the UUID matches a recognised rig character UUID.
		/// </summary>
		/// <param name="rigUuidString"></param>
		/// <returns>True if the UUID is a recognized character, otherwise false</returns>
		static public bool IsRigUuid(string rigUuidString)
		{
			// The match is an exact, case-sensitive string comparison against the two constants.
			switch(rigUuidString)
			{
				case RigUuidMale:
				case RigUuidFemale:
					return true;
				default:
					break;
			}
			return false;
		}//end

		/// <summary>
		/// Gets a list of key,value pairs describing the types of rig available and their description.
		/// </summary>
		/// <returns>A list of key,value pairs describing the types of rig available and their description.</returns>
		static public List<KeyValuePair<string, string>> GetRigKvpList()
		{
			List<KeyValuePair<string, string>> rigKvpList = new List<KeyValuePair<string, string>>();
			rigKvpList.Add(new KeyValuePair<string, string>(RigUuidMale, "Male"));
			rigKvpList.Add(new KeyValuePair<string, string>(RigUuidFemale, "Female"));
			return rigKvpList;
		}//end
		
		/// <summary>
		/// Gets a list of clothing menu items.
		/// </summary>
		/// <returns>An array of clothing menu items.</returns>
		static public string[] GetClothingMenuItemList()
		{
			return new string[] {
				"Outfits",
				"Tors",
				"Legs",
				"Hands",
				"Feet",
				"Hat",
				"Glasses",
				"HeadPhones",
				"JewelLeftEar",
				"JewelRightEar",
				"JewelBothEars",
				"FacialHair",
				"Hair"
				};
		}//end

		
		/// <summary>
		/// Gets a list of key,value pairs describing UI clothing menu items. The value will be the item alt, if found in HomeIds.xml, else the item name.
		/// </summary>
		/// <returns>A list of key,value pairs describing UI clothing menu items. The value will be the item alt, if found in HomeIds.xml, else the item name.</returns>
		static public List<KeyValuePair<string, string>> GetClothingMenuItemKvpList()
		{
			List<KeyValuePair<string, string>> clothingMenuItemKvpList = new List<KeyValuePair<string, string>>();
			
			foreach(string componentId in GetClothingMenuItemList())
			{
				string key = componentId;
				// This alt lookup swallows errors and returns null, so an item not found in
				// HomeIds.xml falls back to its own name.
				string alt = GetComponentAltFromId(key);
				if(alt == null)
				{
					alt = key;
				}
				clothingMenuItemKvpList.Add(new KeyValuePair<string, string>(key, alt));
			}
			
			return clothingMenuItemKvpList;
		}//end


	}//end
}//end
