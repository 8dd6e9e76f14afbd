// Stand-in for XNA 4's GraphicsAdapter.DeviceId (the PCI device id of the adapter), which
// MonoGame's GraphicsAdapter lacks. Linux shows the id in /sys/class/drm/card*/device/device;
// where no card shows one, the id is 0.
using System;
using System.IO;
using System.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    public static class GraphicsAdapterDeviceId
    {
        extension(GraphicsAdapter adapter)
        {
            public int DeviceId
            {
                get
                {
                    var cards = Directory.Exists("/sys/class/drm") ? Directory.GetDirectories("/sys/class/drm", "card*") : new string[0];
                    var file = cards.OrderBy(card => card).Select(card => Path.Combine(card, "device", "device")).FirstOrDefault(File.Exists);
                    if (file == null) return 0;
                    return Convert.ToInt32(File.ReadAllText(file).Trim(), 16);
                }
            }
        }
    }
}
