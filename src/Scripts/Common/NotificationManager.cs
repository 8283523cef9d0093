/*
 * Routes named notifications to one callback per name, wrapping the payload in a Notify before
 * calling it.
 */
using System.Collections.Generic;

public class NotificationManager : UnityEngine.MonoBehaviour {
    public delegate void CallBack(Notify notify);

    private Dictionary<string, CallBack> notifyDic = new Dictionary<string, CallBack>();

    public void AddListener(string evt, CallBack callBack) {
        // Indexer assignment replaces any earlier listener for this name instead of adding a
        // second one.
        notifyDic[evt] = callBack;
    }

    //移除侦听器
    public void removeListener(string evt) {
        if (notifyDic.ContainsKey(evt)) {
            notifyDic.Remove(evt);
        }
    }

    /// <summary>
    /// 发送通知
    /// </summary>
    /// <param name="evt">通知名</param>
    /// <param name="data">携带信息</param>
    public void sendNotify(string evt, object data) {
        // Names with no listener are silently dropped.
        if (notifyDic.ContainsKey(evt)) {
            Notify notify = new Notify();
            notify.data = data;
            notifyDic[evt](notify);
        }
    }
}
