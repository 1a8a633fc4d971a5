namespace Home.Inventory
{
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Serialization;

/// <summary>
/// Serialized as the &lt;inventory&gt; root element, with each item written as an &lt;object&gt;
/// element carrying a uuid attribute.
/// </summary>
[XmlRoot("inventory")]
public class Inventory
{
    private string m_Path;
    private XmlSerializerNamespaces m_ns;
    private List<InventoryItem> m_Items;

    [XmlIgnore]
    public string Path
    {
        get
        {
            return m_Path;
        }

        set
        {
            m_Path = value;
        }
    }

    public Inventory()
    {
        m_Items = new List<InventoryItem>();

        m_ns = new XmlSerializerNamespaces();
        // Registering an empty prefix and namespace stops XmlSerializer from writing the xsi and
        // xsd namespace declarations on the root element.
        m_ns.Add("", "");
    }

    [XmlElement("object")]
    public List<InventoryItem> Items
    {
        get
        {
            return m_Items;
        }

        set
        {
            m_Items = value;
        }
    }

    /// <summary>
    /// A missing file is first written as an empty inventory, so the caller never gets null back.
    /// The read-only flag is cleared only while the file is read. If deserialization throws, the
    /// flag is not put back.
    /// </summary>
    public static Inventory CreateFromFile(string fullPath)
    {
        Inventory inventory = null;

        if (!File.Exists(fullPath))
        {
            inventory = new Inventory();
            inventory.SaveAs(fullPath);

            // create a delay to ensure that the inventory file creation settles.
            Thread.Sleep(100);
        }

        // save the old attributes of the file
        FileAttributes fileAttributes = File.GetAttributes(fullPath);

        // remove the read-only property from the file
        // so that the open and write operations can proceed
        File.SetAttributes(fullPath, fileAttributes & ~FileAttributes.ReadOnly);

        // open the file stream
        using (FileStream fileStream = new FileStream(fullPath, FileMode.Open))
        {
            XmlSerializer x = new XmlSerializer(typeof(Inventory));
            inventory = (Inventory)x.Deserialize(fileStream);
            // Path is marked XmlIgnore, so it is never stored in the file and must be set here
            // after reading.
            inventory.Path = fullPath;
            fileStream.Close();
        }

        // restore the file attributes to its original state
        File.SetAttributes(fullPath, fileAttributes);

        return inventory;
    }

    /// <summary>
    /// Returns null when localType is neither Testing nor Default.
    /// </summary>
    public static Inventory CreateFromLocalType(
        string localResourceRoot, LocalInventoryType localType)
    {
        Inventory inventory = null;
        // create the inventory full path to read
        if (localType == LocalInventoryType.Testing)
        {
            string inventoryFullPath = string.Format(
                "{0}\\build\\TestInventory.xml", localResourceRoot);
            inventory = Inventory.CreateFromFile(inventoryFullPath);
        }
        else if (localType == LocalInventoryType.Default)
        {
            string inventoryFullPath = string.Format(
                "{0}\\build\\OfflineContent\\Inventory\\DefaultInventory.xml", localResourceRoot);
            inventory = Inventory.CreateFromFile(inventoryFullPath);
        }

        return inventory;
    }

    /// <summary>
    /// Update an existing inventory file.
    /// </summary>
    public void Save()
    {
        // An inventory that was never loaded from a file has no Path, so Save does nothing for it.
        if (string.IsNullOrEmpty(Path))
            return;
        SaveAs(Path);
    }

    /// <summary>
    /// Create a new inventory file.
    /// </summary>
    /// <param name="fullPath">Filename of XML file to create.</param>
    public void SaveAs(string fullPath)
    {
        // FileMode.Create truncates an existing file. It fails if the file is read-only.
        using (FileStream fileStream = new FileStream(fullPath, FileMode.Create))
        {
            XmlSerializer x = new XmlSerializer(typeof(Inventory));
            x.Serialize(fileStream, this, m_ns);
            fileStream.Close();
        }
    }
}

public class InventoryItem
{
    private string m_uuid;

    // Note: A parameterless constructor is required for XML Serialization/Deserialization purposes.
    //       Hence the second constructor is needed for setting the class member.
    public InventoryItem()
    {
        m_uuid = "00000000-00000000-00000000-00000000";
    }

    public InventoryItem(string uuid)
    {
        m_uuid = uuid;
    }

    [XmlAttribute("uuid")]
    public string UUID
    {
        get
        {
            return m_uuid;
        }

        set
        {
            m_uuid = value;
        }
    }

    public override bool Equals(object obj)
    {
        // The exact type check means a subclass instance is never equal by uuid to an
        // InventoryItem.
        if (obj != null && obj.GetType() == typeof(InventoryItem))
            return this.m_uuid == ((InventoryItem)obj).m_uuid;
        else
            return base.Equals(obj);
    }

    public override int GetHashCode()
    {
        // This throws if UUID was set to null, because the setter accepts any value.
        return this.m_uuid.GetHashCode();
    }
}

/// <summary>
/// Specifies the local inventory model type.
/// </summary>
public enum LocalInventoryType
{
    Testing,
    Default,
}
}
