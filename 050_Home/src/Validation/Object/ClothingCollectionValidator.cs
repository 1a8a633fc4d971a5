namespace Home.Validation.Object
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core;
    using Editors;
    using Home.Object;
    using DccValidationLib.Validations;

    /// <summary>
    /// Wrapper for a ClothingItem getting validated in a Collection
    /// </summary>
    public class ClothingItem
    {
        /// <summary>
        /// Uuid
        /// </summary>
        public Uuid Uuid { get { return m_uuid; } }
        private Uuid m_uuid;

        /// <summary>
        /// ComponentId of the Clothing Item
        /// </summary>
        public string ComponentId { get { return m_componentId; } }
        private string m_componentId;

        /// <summary>
        /// Name of the Clothing Item
        /// </summary>
        public string Name { get { return m_name; } }
        private string m_name;

        /// <summary>
        /// Slots the clothing item occupies
        /// </summary>
        public List<string> Slots { get { return m_slots; } }
        private List<string> m_slots = new List<string>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uuid">Uuid of the ClothingItem</param>
        public ClothingItem(Uuid uuid)
        {
            try
            {
                m_uuid = uuid;
                // The component id is read first because the slot list on line 55 is looked up
                // from it.
                m_componentId = SafeObjectAccess.SafeGetClothingObjectComponentId(m_uuid);
                m_name = SafeObjectAccess.SafeGetLocalisedNameString(ObjectManager.Instance.GetObject(m_uuid), "** Localisation Missing **");
                m_slots = new List<string>(HomeIds.GetComponentSlots(m_componentId));
            }
            catch (Exception)
            {
                m_uuid = null;
                m_componentId = "";
                m_name = "";
                m_slots.Clear();
            }
        }

        /// <summary>
        /// Two wrappers are equal when the string forms of their Uuids match, which lets a fresh
        /// wrapper built for the same id match one held in a slot list.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ClothingItem && (obj as ClothingItem).Uuid.ToString() == Uuid.ToString();
        }

        public override int GetHashCode()
        {
            return Uuid.GetHashCode();
        }
    }


    /// <summary>
    /// Validations for a ClothingCollection
    /// </summary>
    public class ClothingCollectionValidator
    {
        /// <summary>
        /// For doing validation, you may specify slots or reverse it
        /// </summary>
        public enum SlotSpec
        {
            Normal, // Slots count if they are on the list
            Inverse // Slots count if they are not on the list
        };


        /// <summary>
        /// Internal Data: The character slots that could be on an Avatar and any clothing items in them
        /// </summary>
        private Dictionary<string,List<ClothingItem>> m_avatarSlots = new Dictionary<string,List<ClothingItem>>();
        public Dictionary<string, List<ClothingItem>> GetAvatarSlots() { return m_avatarSlots; }

        /// <summary>
        /// Internal Data: Id of rig the clothing item was defined for
        /// </summary>
        private Uuid m_avatarRig = null;

        /// <summary>
        /// Internal Data: Stores the clothing items in the collection
        /// </summary>
        private List<Uuid> m_clothingUuids = new List<Uuid>();

        /// <summary>
        /// Internal Data: Used to track how many items are in a given set of slots
        /// </summary>
        /// <param name="slotsString">Points to a string of slots, seperated by spaces</param>
        /// <param name="slotSpec">See SlotSpec enum-type</param>
        /// <returns>Number of items in the slots</returns>
        public int GetNumItemsInSlots(string slotsString, SlotSpec slotSpec)
        {
            // The string is split on single spaces without dropping empty entries, so "" gives one
            // empty name. In Inverse mode that matches no slot, so every slot is counted.
            List<string> slots = new List<string>(slotsString.Split(" ".ToCharArray()));
            int numItems = 0;
            foreach (string slot in m_avatarSlots.Keys)
            {
                if (slotSpec == SlotSpec.Normal && !slots.Contains(slot))
                    continue;

                if (slotSpec == SlotSpec.Inverse && slots.Contains(slot))
                    continue;

                // An item in two slots is counted once per slot, so this is a count of slot
                // entries, not of distinct items.
                numItems += m_avatarSlots[slot].Count;
            }
            return numItems;
        }

        /// <summary>
        /// Stores data related to the Collections 'item_group' data.  Built in Init
        /// </summary>
        private Dictionary<string, List<Uuid>> m_itemGroupsInfo = new Dictionary<string, List<Uuid>>();
        
        /// <summary>
        /// Returns the Item Group information for the given Uuid.
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns>Empty Dictionary if: Uuid does not reference an object, object has no clothing_collection component or no clothing_items data.
        /// Otherwise, returns a Dictionary where the keys are 'item_group' strings, and the values are each a list of Uuids using that item_group key.</returns>
        public static Dictionary<string, List<Uuid>> GetItemGroupsInfo(Uuid uuid)
        {
            // Every early return gives back an empty dictionary, never null, so callers can look
            // up keys without a check.
            Dictionary<string, List<Uuid>> itemGroupsInfo = new Dictionary<string, List<Uuid>>();

            IObjectDef collectionObject = ObjectManager.Instance.GetObject(uuid);
            if (collectionObject == null)
                return itemGroupsInfo;

            if (!collectionObject.Components.ContainsKey("clothing_collection"))
                return itemGroupsInfo;

            ObjectComponent clothingCollection = collectionObject.Components["clothing_collection"];
            ObjectList clothing_items = clothingCollection.GetData("clothing_items") as ObjectList;
            if (clothing_items == null)
                return itemGroupsInfo;

            foreach (ObjectBag clothingItemBag in clothing_items)
            {
                string itemId = SafeObjectAccess.SafeGetBagString(clothingItemBag, "item_id", null);
                if (itemId == null)
                    continue;

                string itemGroup = SafeObjectAccess.SafeGetBagString(clothingItemBag, "item_group", "");
                // Items with no group or an empty group are left out, so only named groups can
                // fail the single-item rule.
                if (string.IsNullOrEmpty(itemGroup))
                    continue;

                Uuid clothingItemUuid = new Uuid(itemId);
                if (clothingItemUuid == null)
                    continue;

                if (!itemGroupsInfo.ContainsKey(itemGroup))
                    itemGroupsInfo.Add(itemGroup, new List<Uuid>());

                // Each group keeps its items in the order they appear in clothing_items. If an id
                // is listed twice, it appears twice in the same group.
                itemGroupsInfo[itemGroup].Add(clothingItemUuid);
            }

            return itemGroupsInfo;
        }

        /// <summary>
        /// Internal Data Initialization
        /// </summary>
        /// <param name="objectDef">The Clothing Collection to validate</param>
        /// <param name="errors">Output any errors found while Initializing</param>
        public void Init(IObjectDef objectDef, List<string> errors)
        {
            // Clear Internal Data
            m_avatarSlots.Clear();
            // Both lists are cleared first so the same validator can run Init again on another
            // collection without mixing in old entries.
            m_clothingUuids.Clear();

            // Store rigId of collection
            m_avatarRig = SafeObjectAccess.SafeGetClothingObjectRigUuid(objectDef.Uuid);

            // Initialize Internal Slots data
            List<string> slots = Core.HomeIds.GetEffectiveSlots();
            // "Race" is always added as a slot even if the effective-slot list lacks it, so items
            // in that slot are still tracked.
            if (!slots.Contains("Race"))
                slots.Add("Race");

            foreach (string slot in slots)
                m_avatarSlots.Add(slot, new List<ClothingItem>());

            // Process each item in the clothing_items Data List
            List<ObjectBag> clothingItemBags = SafeObjectAccess.GetClothingItemBags(objectDef);
            foreach (ObjectBag clothingItemBag in clothingItemBags)
            {
                // Error if Uuid invalid
                string itemId = SafeObjectAccess.SafeGetBagString(clothingItemBag, "item_id", null);
                // The first bad item_id stops Init. Items after it are not added to
                // m_clothingUuids or the slot lists, and m_itemGroupsInfo is left unchanged from
                // before.
                if (!Uuid.IsValid(itemId))
                {
                    if (errors != null)
                        errors.Add(string.Format("\"{0}\" is an invalid Object Id for an item_id", itemId));
                    return;
                }

                // Create ClothingItem object
                Uuid clothingItemUuid = new Uuid(itemId);
                ClothingItem clothingItem = new ClothingItem(clothingItemUuid);

                // Store Uuid
                m_clothingUuids.Add(clothingItemUuid);

                // Build Internal Slots data
                foreach (string slot in clothingItem.Slots)
                {
                    // Raw slots are mapped to effective slots first. Slots that map outside the
                    // known set are dropped quietly.
                    string effectiveSlot = HomeIds.GetEffectiveSlot(slot);
                    if (m_avatarSlots.ContainsKey(effectiveSlot))
                        m_avatarSlots[effectiveSlot].Add(clothingItem);
                }
            }

            // Store the item_group info
            m_itemGroupsInfo = GetItemGroupsInfo(objectDef.Uuid);
        }

        /// <summary>
        /// Validate Logic
        /// </summary>
        /// <param name="objectDef">The clothing collection to validation</param>
        /// <returns>A list of errors, a zero-length list for no errors</returns>
        public List<string> Validate(IObjectDef objectDef, bool popupProgressBar)
        {
            List<string> errorMessages = new List<string>();

            // Initialize Internal Data
            Init(objectDef, null);

            // Validate Clothing Collection warnings
            errorMessages.AddRange(ValidateClothingMenu(objectDef));

            // Validate Clothing Collection errors
            errorMessages.AddRange(ValidateGeneral(objectDef));

            // Show Progress Bar while iterating through Clothing Items
            ProgressBarFormWrapper pbfw = null;
            if (popupProgressBar)
            {
                pbfw = new ProgressBarFormWrapper();
                pbfw.Minimum = 0;
                // The maximum is the number of stored items, and the counter below ends on that
                // value when the loop completes.
                pbfw.Maximum = m_clothingUuids.Count;
                pbfw.Title = "";
                pbfw.Description = "Validating...";
                pbfw.Start();
            }


            // Validate each Clothing Item in the collection
            int counter = 0;
            foreach (Uuid clothingItemUuid in m_clothingUuids)
            {
                List<string> clothingItemErrors = new List<string>();
                ValidateClothingItem(clothingItemUuid, out clothingItemErrors);

                if (clothingItemErrors.Count > 0)
                {
                    // Each item error gets its Uuid and localised name in front, so messages from
                    // different items can be told apart in the merged list.
                    string uuidString = (clothingItemUuid == null ? "" : clothingItemUuid.ToString());
                    string name = SafeGetObjectLocalisedName(clothingItemUuid, "");
                    foreach (string clothingItemError in clothingItemErrors)
                        errorMessages.Add(string.Format("[{0} '{1}'] {2})", uuidString, name, clothingItemError));
                }

                // Update progress bar
                counter++;
                if (popupProgressBar)
                    pbfw.Value = counter;
            }

            // Done with progress bar
            if (popupProgressBar)
                pbfw.Stop();


            return errorMessages;
        }

        public static string SafeGetObjectLocalisedName(Uuid uuid, string defaultValue)
        {
            try
            {
                return SafeObjectAccess.SafeGetLocalisedNameString(ObjectManager.Instance.GetObject(uuid), defaultValue);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Validation Logic for general errors (as opposed to errors on individual clothing items)
        /// </summary>
        /// <param name="objectDef">The clothing collection to validation</param>
        /// <returns>A list of errors, a zero-length list for no errors</returns>
        public List<string> ValidateGeneral(IObjectDef objectDef)
        {
            // Catch errors in error list
            List<string> errorMessages = new List<string>();

            // collections must contain at least 2 items, otherwise get errors while testing.
            if (m_clothingUuids.Count < 2)
                errorMessages.Add("Clothing Component Collection: Must contain at least 2 items.");

            // collections must contain a rigId
            if (m_avatarRig == null)
                errorMessages.Add("Clothing Component Collection: Must have a valid Rig ID (set to Male/Female).");


            return errorMessages;
        }

        /// <summary>
        /// Validation Logic to verify the collection belongs to at least one Menu,
        /// and that each Menu inclusion is appropriate (i.e. a Tors Menu item for having a Tors
        /// Clothing Item) in the Collection.
        /// </summary>
        /// <param name="collectionObject">The collection to validate</param>
        /// <returns>A collection of errors, or an empty collection if no errors</returns>
        public static List<string> ValidateClothingMenu(IObjectDef collectionObject)
        {
            // Catch errors in error list
            List<string> errorMessages = new List<string>();

            // A null collection yields no errors at all, not a missing-menu error.
            if (collectionObject == null)
                return errorMessages;

            // Get the list of Menu Items the clothing collection belongs to
            string menuItemString = SafeObjectAccess.SafeGetMetaDataString(collectionObject, "clothing", "Menu not found");
            List<string> menuItems = new List<string>(menuItemString.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));

            // Must have at least 1 item
            if (menuItems.Count == 0)
                errorMessages.Add(string.Format("Invalid Menu Item '<none>': Collection must belong to at least one Menu."));


            // build list of possible Menu items
            List<string> possibleMenuItems = new List<string>(HomeIds.GetClothingMenuItemList());

            // Initialize Validator object
            ClothingCollectionValidator validator = new ClothingCollectionValidator();
            validator.Init(collectionObject, errorMessages);

            // Retrieve list of Slot types contained in the collection
            Dictionary<string, List<ClothingItem>> avatarSlots = validator.GetAvatarSlots();

            // Simple case: Menu item must be in list of valid Menu items
            // simple case2: can't have an invalid slot type for the menu item (except 'Outfits')
            foreach (string menuItem in menuItems)
            {
                if (!possibleMenuItems.Contains(menuItem))
                {
                    errorMessages.Add(string.Format("Invalid Menu Item '{0}': Not a valid ID.", menuItem));
                }
                else if (menuItem != "Outfits" && avatarSlots.ContainsKey(menuItem) && avatarSlots[menuItem].Count == 0)
                {
                    errorMessages.Add(string.Format("Invalid Menu Item '{0}': Collection does not contain one of that Clothing Item type.", menuItem));
                }
            }

            // If Outfits, there must be 3 items OR both Tors and Legs
            bool collectionHasTorsxorLegs = (validator.GetNumItemsInSlots("Tors", SlotSpec.Normal) > 0 &&
                                            validator.GetNumItemsInSlots("Legs", SlotSpec.Normal) > 0);
            // Because of the "" Inverse split, this counts slot entries across all slots. For
            // example, one item covering three slots already reaches 3.
            bool collectionHasMoreThanJustTorsBootsAndHands = (validator.GetNumItemsInSlots("", SlotSpec.Inverse) >= 3);

            if (menuItems.Contains("Outfits") && !(collectionHasTorsxorLegs || collectionHasMoreThanJustTorsBootsAndHands))
                errorMessages.Add("Invalid Menu Item 'Outfits': Only valid if contains 3 items, or both Tors+Legs");

            return errorMessages;
        }

        /// <summary>
        /// Validation Logic
        /// </summary>
        /// <param name="clothingItemUuid">Uuid of the clothing item to test</param>
        /// <param name="errorMessages">Output of any errors found in the clothing item</param>
        /// <returns>True if no errors, false if at least one error found</returns>
        public bool ValidateClothingItem(Uuid clothingItemUuid, out List<string> errorMessages)
        {
            // Catch errors in error list
            errorMessages = new List<string>();

            // By default, Full Body Suit pieces cannot belong to Collections
            string componentId = SafeObjectAccess.SafeGetClothingObjectComponentId(clothingItemUuid);
            if (componentId == "FullBodySuit")
                errorMessages.Add("FullBodySuit Clothing Items cannot belong to a Collection");

            // Do not allow a Group set up with only one item
            foreach (string group in m_itemGroupsInfo.Keys)
            {
                List<Uuid> itemsInGroup = m_itemGroupsInfo[group];
                if (itemsInGroup.Contains(clothingItemUuid) && itemsInGroup.Count < 2)
                    errorMessages.Add(string.Format("Group '{0}' is invalid: groups must contain more than one Clothing Item", group));
            }


            // Check its Rig Uuid matches the Avatar Uuid
            Uuid avatarUuid = SafeObjectAccess.SafeGetClothingObjectRigUuid(clothingItemUuid);


            // General test for character rig setup
            DccValidationLib.Log.LogEntries errorLog = DccValidationLib.Validations.ValidateClothing.Validate(clothingItemUuid);
            foreach (DccValidationLib.Log.LogEntry error in errorLog)
            {
                if (error.Severity == DccValidationLib.Log.LogSeverity.Error)
                {
                    errorMessages.Add(error.Category + ": " + error.Details);
                }
            }

            // Group, FullBodySuit or rig-library errors stop the check here, so rig-match and
            // clash errors show only for items that pass those.
            if (errorMessages.Count > 0)
                return false;

            // Does not match
            if (m_avatarRig != null && (avatarUuid == null || avatarUuid.ToString() != m_avatarRig.ToString()))
                errorMessages.Add(string.Format("Rig ID must match Rig ID of the collection. Collection has type '{1}' but Character Component has '{0}'", SafeObjectAccess.SafeGetRigNameFromUuid(avatarUuid, "Unknown"), SafeObjectAccess.SafeGetRigNameFromUuid(m_avatarRig, "Unknown")));


            // Verify no clashes
            ClothingItem clothingItem = new ClothingItem(clothingItemUuid);
            List<ClothingItem> clashes = GetClothingItemClashes(clothingItem);
            if (clashes.Count > 0)
            {
                string errorMessage = string.Format("Clashes with {0} other item(s): ", clashes.Count);
                foreach (ClothingItem clash in clashes)
                {
                    errorMessage += " " + clash.Name + " '" + clash.Uuid.ToString() + "'";
                }

                errorMessages.Add(errorMessage);
            }

            return (errorMessages.Count == 0);
        }




        /// <summary>
        /// Helper method: Retrieves all ClothingItems that clash with the given ClothingITem
        /// </summary>
        /// <param name="clothingItem">Item to check for clashes</param>
        /// <returns>A List of Clashes, or a zero-length list for no clashes</returns>
        private List<ClothingItem> GetClothingItemClashes(ClothingItem clothingItem)
        {
            // Other items sharing any of this item's slots count as clashes, each listed once.
            List<ClothingItem> clashes = new List<ClothingItem>();
            foreach (string slot in GetSlotsWithClothingItem(clothingItem))
            {
                bool foundClothingItemAlready = false;
                foreach (var ci in m_avatarSlots[slot])
                {
                    // Only the first entry equal to this item is skipped as itself. A second copy
                    // of the same item in a slot is reported as a clash with itself.
                    if (foundClothingItemAlready == false && ci.Equals(clothingItem))
                    {
                        foundClothingItemAlready = true;
                    }
                    else
                    {
                        if (!clashes.Contains(ci))
                            clashes.Add(ci);
                    }
                }
            }

            return clashes;
        }

        private List<string> GetSlotsWithClothingItem(ClothingItem clothingItem)
        {
            List<string> slots = new List<string>();

            foreach (string slot in m_avatarSlots.Keys)
            {
                if (IsClothingItemOnSlot(slot, clothingItem))
                {
                    slots.Add(slot);
                }
            }

            return slots;
        }


        private bool IsClothingItemOnSlot(string slot, ClothingItem clothingItem)
        {
            if (!m_avatarSlots.ContainsKey(slot))
                return false;

            foreach (var ci in m_avatarSlots[slot])
            {
                // Any entry with a null Uuid, or a null Uuid on the item checked, ends the search
                // with false, even if a later entry would match.
                if (ci.Uuid == null || clothingItem.Uuid == null)
                    return false;

                if (ci.Uuid.ToString() == clothingItem.Uuid.ToString())
                    return true;
            }

            return false;
        }
    } // End class ClothingCollectionValidator
} // End namespace Home.Validation.Object
