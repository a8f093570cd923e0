/*
 * Declares the callback signature that download code uses to report a status type, the total size,
 * a speed string and the bytes received so far.
 */
namespace FenroTec.Upgrade.Engine
{
    public delegate void CallBackDownEx(int InfoType, long TotalSizeInfo,  string SpeedStr,long DownedSize);

}
