using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;

namespace Legends
{
    /// <summary>
    /// The public fields are what XmlSerializer writes and reads. Their initializers act as
    /// defaults for any element missing from the file.
    /// </summary>
    public class Settings
    {
        public void Save(string filename)
        {
            // File.Create overwrites an existing file. If Serialize throws, the stream is not
            // closed.
            Stream stream = File.Create(filename);
            XmlSerializer serializer = new XmlSerializer(typeof(Settings));
            serializer.Serialize(stream, this);
            stream.Close();
        }

        public static Settings Load(string filename)
        {
            using (Stream stream = File.OpenRead(filename))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                // Missing files and malformed XML throw to the caller, and no default Settings is
                // returned. The XmlReader is not disposed, only the stream beneath it, which is
                // closed whether or not the file could be read.
                return (Settings)serializer.Deserialize(XmlReader.Create(stream));
            }
        }

        public GameSpeed GameSpeed;
        public Boolean AllowMultiSampling = true;
        public Boolean DrawBoundingSpheres;
        public Boolean FullScreen = false;

        public MenuEnvironment Scene = MenuEnvironment.Sunny;

        /// <summary>
        /// A refresh rate to force, 75 by default.
        /// </summary>
        public int ForceRefreshRate = 75;
        
        /// <summary>
        /// A relative path, so it resolves against the current working directory.
        /// </summary>
        public string ScreenShotPath = ".\\ScreenShots";

        public Boolean MusicEnabled = true;
    }
}
