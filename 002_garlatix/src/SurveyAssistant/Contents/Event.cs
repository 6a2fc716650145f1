/*
 * Declares delegate types for view-change, device-refresh, status-message and device-change
 * notifications. Each takes the sender and, except the status one, either a sequence or a single
 * item describing what changed, with RssiDataObtainedByMachine, DateTime or Data.Device as the
 * payload.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using garlatix.SurveyAssistant.Contents;
using System.Net.NetworkInformation;

namespace garlatix.SurveyAssistant.Contents
{
    public delegate void ChangeViewDevicesHandler(object sender, IEnumerable<RssiDataObtainedByMachine> devices);

    public delegate void ChangeViewWithDevicesHandler(object sender, IEnumerable<RssiDataObtainedByMachine> devices);

    public delegate void ChangeViewTimeHandler(object sender, IEnumerable<DateTime> timeList);

    public delegate void DeviceRefreshEventHandler(object sender, IEnumerable<RssiDataObtainedByMachine> targets);
}

namespace garlatix.SurveyAssistant.Contents
{
    public delegate void StatusMessageChangedEventHandler(object sender);
}
namespace garlatix.SurveyAssistant.Contents.Map
{
    public delegate void ChangeDeviceEventHandler(object sender, Data.Device device);

    public delegate void AddNewDeviceEventHandler(object sender, IEnumerable<Data.Device> devices);
}
