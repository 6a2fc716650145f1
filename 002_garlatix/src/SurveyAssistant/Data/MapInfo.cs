/*
 * Describes one map image and the device points placed on it, for XML serialization. ImagePath and
 * ImageFileName share one stored path. The serialized img attribute keeps only the file name of a
 * rooted path, and ImagePath resolves a bare name under the application data folder.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

namespace garlatix.SurveyAssistant.Data
{
    public class MapInfo
    {
        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("graph_scale")]
        public double GraphScale { get; set; }

        [XmlIgnore]
        public string ImagePath
        {
            get
            {
                if (string.IsNullOrEmpty(this._path))
                {
                    return null;
                }
                if (Path.IsPathRooted(this._path))
                {
                    return this._path;
                }
                // Example: a stored floor.png becomes the APPDATA folder, then
                // DataManager.DataDir, then floor.png.
                return string.Format(@"{0}\{1}\{2}",
                    Environment.GetEnvironmentVariable("APPDATA"), DataManager.DataDir, this._path);
            }
            set
            {
                _path = value;
            }
        }
        [XmlAttribute("img")]
        public string ImageFileName
        {
            get
            {
                if (Path.IsPathRooted(this._path))
                {
                    return Path.GetFileName(this._path);
                }
                return this._path;
            }
            set
            {
                this._path = value;
            }
        }
        [XmlArray("devices")]
        [XmlArrayItem("device")]
        public List<DevicePoint> DeviceList { get; set; }

        /// <summary>
        /// Used when deserializing. GraphScale stays 0 and DeviceList stays null until values are
        /// read in.
        /// </summary>
        public MapInfo()
        {

        }
        public MapInfo(string name, string path)
        {
            this.ImagePath = path;
            this.Name = name;
            this.GraphScale = 0.3;
        }

        private string _path;
    }
}
