using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace GalraNo.iFX.AutoUpgrade
{
    /// <summary>
    /// A file of a component release, by its path relative to the release folder.
    /// </summary>
    public class File
    {
        [XmlAttribute]
        public string Name { get; set; }
    }

    /// <summary>
    /// What a component release holds: its version, its files and where they come from. Saved
    /// as &lt;ComponentName&gt;.manifest in the release folder and in the installed folder.
    /// </summary>
    public class ComponentManifest
    {
        public ComponentManifest()
        {
            ManifestFiles = new List<File>();
            UpgradeFiles = new List<File>();
        }

        public string ComponentName { get; set; }
        public string ReleaseVersion { get; set; }

        /// <summary>The files come as one zip, &lt;ComponentName&gt;.zip, instead of one by one.</summary>
        public bool ZippedPackage { get; set; }

        public List<File> ManifestFiles { get; set; }

        /// <summary>Files the upgrade itself runs, that are not part of the installed component.</summary>
        public List<File> UpgradeFiles { get; set; }

        /// <summary>Where the release's files are read from (a folder or a URL); not saved.</summary>
        [XmlIgnore]
        public string SourcePath { get; set; }

        /// <summary>The folder the component is installed in; not saved.</summary>
        [XmlIgnore]
        public string ApplicationBasePath { get; set; }

        public void Save(string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ComponentManifest));
            using (StreamWriter writer = new StreamWriter(path))
                serializer.Serialize(writer, this);
        }

        public static ComponentManifest Load(string path)
        {
            using (StreamReader reader = new StreamReader(path))
                return Load(reader);
        }

        public static ComponentManifest Load(TextReader reader)
        {
            return (ComponentManifest)new XmlSerializer(typeof(ComponentManifest)).Deserialize(reader);
        }

        public override string ToString()
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(ComponentManifest)).Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>Release versions compare as System.Version; an unreadable one as 0.0.</summary>
        internal static Version ParseVersion(string version)
        {
            Version v;
            return Version.TryParse(version, out v) ? v : new Version(0, 0);
        }
    }

    /// <summary>
    /// One release of a component found at an upgrade source.
    /// </summary>
    public class ComponentVersionInfo
    {
        public string ComponentName { get; set; }
        public string ReleaseVersion { get; set; }
        public string SourcePath { get; set; }
        public ComponentManifest Manifest { get; set; }
    }
}
