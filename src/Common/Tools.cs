/*
 * Declares delegate types for passing a pin, a number, text or a flag, and a helper that tells
 * whether code is running in the designer.
 */
using System.ComponentModel;
using RaldaNo.TDMapCore;

namespace RaldaNo
{
    public delegate void MapPinDelegate(IMapPinObject pin);

    public delegate void SetDoubleValueDelegate(double value);

    public delegate void SetStringValueDelegate(string value);

    public delegate void SetBoolValueDelegate(bool value);

    public static class Tools
    {
        /// <summary>
        /// True when the control runs in the designer
        /// </summary>
        public static bool IsDesignMode(bool designMode)
        {
            // Either source is enough: the flag passed in, typically a control's DesignMode, or
            // the license manager reporting design-time use.
            return designMode || LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        }
    }
}
