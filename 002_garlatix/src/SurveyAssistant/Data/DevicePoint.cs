/*
 * Pairs a device with a point for XML persistence. The Device object itself is not serialized, so
 * its address, host name and machine name are copied into attributes when it is set, and the point
 * is stored as an "x,y" string. A deserialized DevicePoint has those strings and the point, but a
 * null Device until one is assigned.
 */
using System;
using System.Globalization;
using System.Windows;

namespace garlatix.SurveyAssistant.Data {
    public class DevicePoint {
        private Device _device;

        [System.Xml.Serialization.XmlIgnore]
        public Device Device {
            get { return _device; }
            set {
                _device = value;
                // Assigning null leaves the previously copied strings in place.
                if (value != null) {
                    DeviceAddress = _device.EthernetAddress;
                    DeviceName = _device.HostName;
                    DeviceType = _device.MachineName;
                }
            }
        }

        [System.Xml.Serialization.XmlAttribute("addr")]
        public string DeviceAddress { get; set; }

        [System.Xml.Serialization.XmlAttribute("name")]
        public string DeviceName { get; set; }

        [System.Xml.Serialization.XmlAttribute("type")]
        public string DeviceType { get; set; }

        [System.Xml.Serialization.XmlAttribute("scale")]
        public double Scale { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public Point Point { get; set; }

        [System.Xml.Serialization.XmlAttribute("point")]
        public string PointString {
            // Numbers are written and read in the invariant culture, so a culture whose decimal
            // separator is a comma does not add split parts.
            get {
                return Point.X.ToString(CultureInfo.InvariantCulture) + "," + Point.Y.ToString(CultureInfo.InvariantCulture);
            }
            set {
                // The value needs at least two comma-separated numbers; for "12.5,40" X is 12.5
                // and Y is 40, and any further parts are ignored.
                var parts = value.Split(',');
                Point = new Point { X = double.Parse(parts[0], CultureInfo.InvariantCulture), Y = double.Parse(parts[1], CultureInfo.InvariantCulture) };
            }
        }

        public DevicePoint() { }
        public DevicePoint(Device device) : this(device, new Point()) { }
        public DevicePoint(Device device, System.Windows.Point point) {
            Point = point;
            Device = device;
        }
    }
}
