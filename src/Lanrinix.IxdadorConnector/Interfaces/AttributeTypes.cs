/*
 * Kinds of attribute value, with fixed numbers that COM clients see, so existing numbers have to
 * stay unchanged.
 */
using System.Runtime.InteropServices;

namespace Lanrinix.IxdadorConnector.Interfaces
{
    [ComVisible(true), System.Runtime.InteropServices.GuidAttribute("82D5EA5D-B251-4836-AA0A-7419D2B1E766")]
    public enum AttributeTypes
    {
        atString = 0, 
        atLong = 1, 
        atDouble = 2, 
        atDateTime = 3, 
        atFile = 4, 
        atBlob = 5, 
        atBoolean = 6
    }
}
