using System;
using System.Xml;
using System.IO;

namespace Home.Scene.Updater
{
    /// <summary>
    /// Before the stylesheet runs, merges game objects from a sibling "_extras" project file into
    /// the scene.
    /// </summary>
    class Converter051to080 : XsltConverter
    {
        public Converter051to080(string transformation)
            : base(transformation)
        {

        }

        public override string PreConvert(string infile)
        {

            //check for extra nodes in a project file

            XmlDocument doc = new XmlDocument();
            doc.Load(infile);

            //lets go get the old doc
            //get the root node
            XmlNode extraNode = null;
            //iterate down looking for the node with name == "gap:gameObjectFolder
            // there should be two but it should be the second one that we care about
            int i;

            // The last top-level gameObjectFolder wins if there are several.
            for (i = 0; i < doc.DocumentElement.ChildNodes.Count; i++)
            {
                if (doc.DocumentElement.ChildNodes.Item(i).Name == "gap:gameObjectFolder")
                {
                    extraNode = doc.DocumentElement.ChildNodes.Item(i);
                }
            }

            // if there is no extra nodes get out .. no need to mess
            if (extraNode == null) return infile;
            // Only files whose path contains ".scproj" map to an extras file, e.g. "lvl.scproj" to
            // "lvl_extras.scproj"; for other paths the name is unchanged and there is nothing to
            // merge.
            string extrasFile = infile.Replace(SceneConverter.SceneProjectExtension, "_extras" + SceneConverter.SceneProjectExtension);
            if (extrasFile == infile || !File.Exists(extrasFile)) return infile;

            string temp = Path.GetTempFileName();


            
            XmlDocument defDoc = new XmlDocument();
            defDoc.Load(extrasFile);

            // Do the import dance
            // iterate down the source to find the node that lists the gameobjects 
            // there should be two but it should be the one that we want
            for (i = 0; i < defDoc.DocumentElement.ChildNodes.Count; i++)
            {
                if (defDoc.DocumentElement.ChildNodes.Item(i).Name == "gap:gameObjectFolder")
                {
                    XmlNode objNode = defDoc.DocumentElement.ChildNodes.Item(i);
                    //iterate down the children of this node to find the game objects
                    int j;
                    for (j = 0; j < objNode.ChildNodes.Count; j++)
                    {
                        if (objNode.ChildNodes.Item(j).Name == "gap:gameObject")
                        {
                            // The imported copy belongs to doc, so it can be appended there; the
                            // extras document is left unchanged.
                            XmlNode newObj = doc.ImportNode(objNode.ChildNodes.Item(j), true);
                            // remove :DataRef from name

                            string name = "";
                            if (newObj.Attributes["name"] != null)
                            {
                                // Strips ":DataRef" so the name matches the reference entry in the
                                // scene, e.g. "door:DataRef" becomes "door".
                                name = newObj.Attributes["name"].Value.Replace(":DataRef", "");
                                newObj.Attributes["name"].Value = name;
                            }

                            // Done the import
                            // Lets next compare with doc for existing listed referenced stuff
                            // if the referenced item exists .. remove it
                            // add the name as an attribute to this item.
                            foreach (XmlNode r in extraNode.ChildNodes)
                            {
                               
                                if (r.Name == "gap:gameObject" && r.Attributes["name"] != null && r.Attributes["name"].Value == name)
                                {
                                    // get the screenId and assign it after we delete the reference node
                                    if (r.Attributes["screenId"] != null)
                                    {
                                        // The reference's screenId carries over to the imported
                                        // object before the reference is removed.
                                        XmlAttribute screenid = doc.CreateAttribute("screenId");
                                        screenid.Value = r.Attributes["screenId"].Value;
                                        newObj.Attributes.Append(screenid);
                                    }
                                    extraNode.RemoveChild(r);
                                }
                            }
                            // Finally, drop it in the spot we want it to go.
                            extraNode.AppendChild(newObj);
                        }
                    }
                }
            }
            // lets make sure it looks pretty now     
            XmlWriterSettings x = new XmlWriterSettings();
            x.Indent = true;
            XmlWriter w = XmlWriter.Create(temp, x);
            doc.WriteTo(w); w.Flush(); w.Close();
            // Returns a temporary file, so the stylesheet reads the merged document and the
            // original input is left unchanged.
            return temp;
        }
    }
}
