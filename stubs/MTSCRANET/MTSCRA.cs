// Stand-in for MagTek MTSCRANET's MTSCRA card-reader driver.
using System.Collections.Generic;
using MTLIB;

namespace MTSCRANET
{
    /// <summary>
    /// No reader is ever attached: device lists come back empty, nothing opens and no card data is delivered.
    /// </summary>
    public class MTSCRA
    {
        public delegate void DeviceListHandler(object sender, MTConnectionType connectionType, List<MTDeviceInformation> deviceList);

        public delegate void DataReceivedHandler(object sender, IMTCardData cardData);

        private MTConnectionType connectionType;
        private string address;

        public event DeviceListHandler OnDeviceList;

        /// <summary>Never raised: without a reader there is no swipe to report, so handlers are not kept.</summary>
        public event DataReceivedHandler OnDataReceived
        {
            add { }
            remove { }
        }

        public void setConnectionType(MTConnectionType connectionType)
        {
            this.connectionType = connectionType;
        }

        public void setAddress(string address)
        {
            this.address = address;
        }

        /// <summary>Reports, through OnDeviceList, that no reader of that type is attached.</summary>
        public void requestDeviceList(MTConnectionType connectionType)
        {
            OnDeviceList?.Invoke(this, connectionType, new List<MTDeviceInformation>());
        }

        /// <summary>No reader answers at any address, so the device stays closed.</summary>
        public void openDevice()
        {
        }

        public void closeDevice()
        {
        }
    }
}
