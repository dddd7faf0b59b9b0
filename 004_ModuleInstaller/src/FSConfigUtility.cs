/*
 * Edits a flight-simulator launch XML file so that one fixed add-on entry, found by the text in
 * moduleName, is added to or removed from the single SimBase.Document root. Each public operation
 * loads the file, changes it in memory and saves over the same path, so a check that throws first
 * leaves the file unchanged. ControlledError carries user-facing messages, and the main window
 * catches it separately from other exceptions to show its text.
 */
using System;
using System.IO;
using System.Xml;

namespace ModuleInstaller
{
    class FSConfigUtility
    {

        /// <summary>
        /// Compared with the inner text of every child of every Launch.Addon, so changing it stops
        /// duplicate detection and removal from finding entries already written.
        /// </summary>
        private string moduleName = "fs cabin crew module for FSX";
        
        public void ActivateAutoStart(string configFile, string moduleFile, string commandLineArgs)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, DTDs or external entities the file refers to are not fetched
            // during Load.
            doc.XmlResolver = null;
            doc.Load(configFile);

            //Verify we are not already configured
            if (AutoStartActivated(doc))
            {
                throw new ControlledError("fs cabin crew module is already configured!");
            }

            XmlNodeList nodeList = doc.GetElementsByTagName("SimBase.Document");
            // GetElementsByTagName searches the whole tree, so exactly one SimBase.Document must
            // exist anywhere; zero or several aborts before saving.
            if (nodeList.Count != 1)
            {
                throw new ControlledError("File doesn't have expected format!");
            }

            XmlNode simBaseDocNode = nodeList[0];
            XmlElement launchAddonNode = doc.CreateElement("Launch.Addon");

            XmlElement addonName = doc.CreateElement("Name");
            addonName.InnerText = moduleName;
            launchAddonNode.AppendChild(addonName);

            XmlElement addonDisabled = doc.CreateElement("Disabled");
            addonDisabled.InnerText = "False";
            launchAddonNode.AppendChild(addonDisabled);

            XmlElement addonPath = doc.CreateElement("Path");
            addonPath.InnerText = moduleFile;
            launchAddonNode.AppendChild(addonPath);

            // Null leaves out CommandLine entirely, while an empty string still writes an empty
            // element.
            if (commandLineArgs != null)
            {
                XmlElement addonCmdLine = doc.CreateElement("CommandLine");
                addonCmdLine.InnerText = commandLineArgs;
                launchAddonNode.AppendChild(addonCmdLine);
            }

            simBaseDocNode.AppendChild(launchAddonNode);

            doc.Save(configFile);
        }

        public void DeactivateAutoStart(string configFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(configFile);

            XmlNodeList nodeList = doc.GetElementsByTagName("Launch.Addon");
            XmlNode ourModuleNode = null;
            foreach (XmlNode launchAddonNode in nodeList)
            {
                foreach (XmlNode child in launchAddonNode.ChildNodes)
                {
                    // break leaves only the inner loop, so the last matching Launch.Addon is the
                    // one removed and earlier duplicates stay.
                    if (moduleName.Equals(child.InnerText))
                    {
                        ourModuleNode = launchAddonNode;
                        break;
                    }
                }
            }
            if (ourModuleNode != null)
            {
                XmlNodeList nodeList2 = doc.GetElementsByTagName("SimBase.Document");
                if (nodeList2.Count != 1)
                {
                    throw new Exception("Error");
                }
                XmlNode simBaseDocNode = nodeList2[0];
                // RemoveChild needs the entry to be a direct child of this root; a deeper entry
                // throws, and the window shows its generic error.
                simBaseDocNode.RemoveChild(ourModuleNode);

                doc.Save(configFile);
            }
            else
            {
                throw new ControlledError("fs cabin crew module is not configured!");
            }
        }

        private bool AutoStartActivated(XmlDocument doc)
        {
            XmlNodeList nodeList = doc.GetElementsByTagName("Launch.Addon");
            foreach (XmlNode launchAddonNode in nodeList)
            {
                foreach (XmlNode child in launchAddonNode.ChildNodes)
                {
                    // Any child counts, not only Name, so a Path whose text equals moduleName also
                    // reports the add-on as configured.
                    if (moduleName.Equals(child.InnerText))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal void ActivateAutoStartFromScratch(string configFile, string moduleFile)
        {
            XmlDocument doc = new XmlDocument();

            XmlDeclaration xmldecl = doc.CreateXmlDeclaration("1.0", "Windows-1252", null);
            doc.AppendChild(xmldecl);

            XmlElement root = doc.CreateElement("SimBase.Document");
            root.SetAttribute("Type", "Launch");
            root.SetAttribute("version", "1,0");
            doc.AppendChild(root);

            // The skeleton must be on disk before ActivateAutoStart reloads it by path; this save
            // also replaces any file already there.
            doc.Save(configFile);

            this.ActivateAutoStart(configFile, moduleFile, null);
        }
    }

    class ControlledError : Exception
    {
        private string message;
        /// <summary>
        /// Hides Exception.Message, and the base constructor gets no message, so reading Message
        /// through an Exception reference yields the default text.
        /// </summary>
        public string Message { get {return this.message;} }

        public ControlledError(string message)
        {
            this.message = message;
        }
    }
}
