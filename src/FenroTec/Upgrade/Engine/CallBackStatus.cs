namespace FenroTec.Upgrade.Engine
{
    /// <summary>
    /// 下载回调状态
    /// </summary>
    public enum CallBackStatus
    {
        CALLBACK_STATUS_BEGIN = 1,      //开始下载
        CALLBACK_STATUS_PROGRESS = 2,   //下载进度
        CALLBACK_STATUS_END = 3,        //下载完成
    }
}
