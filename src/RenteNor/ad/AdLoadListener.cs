/*
 * Receives load results from ad adapters, logs each one and forwards it to the optional delegate
 * set by the caller; when a delegate is null, the event is only logged.
 */
using UnityEngine;

namespace RenteNor.ad
{
  public class AdLoadListener
  {
    /**
     * 当广告加载成功
     */
    public TTListenerParams1 onSuccessListener;

    /**
     * 当广告加载失败
     */
    public TTListenerParams2 onErrorListener;


    public void onError(string codeID, string message)
    {
      Debug.Log(string.Format("AdLoadListener {0} codeID:{1}, message:{2}", "onError", codeID, message));

      if (onErrorListener != null)
      {
        onErrorListener.Invoke(codeID, message);
      }
    }

    public void onSuccess(string codeID)
    {
      Debug.Log(string.Format("AdLoadListener {0} codeID:{1}", "onSuccess", codeID));

      if (onSuccessListener != null)
      {
        onSuccessListener.Invoke(codeID);
      }
    }
  }
}
