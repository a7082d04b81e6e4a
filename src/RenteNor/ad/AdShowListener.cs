/*
 * Collects optional callbacks for one ad showing; adapters call the on methods, which log the
 * event and invoke the matching delegate if one is set. AdManager wraps onCloseListener and
 * onDissmissListener in new delegates that call the caller's original first and then preload the
 * next ad, so callers should set those two delegates before passing the listener in, or their
 * assignment replaces the wrapper.
 */
using UnityEngine;

namespace RenteNor.ad
{
  public class AdShowListener
  {
    /**
     * 广告被点击
     */
    public TTListenerParams1 onAdClickedListener;

    /**
     * 当广告显示
     */
    public TTListenerParams1 onAdShowListener;

    /**
     * 当广告消失
     */
    public TTListenerParams1 onDissmissListener;

    /**
     * 当广告显示失败,直接退出游戏进行下一步
     */
    public TTListenerParams2 onErrorListener;

    /**
     * 广告播放完成,转发游戏增加游戏次数
     */
    public TTListenerParams1 onCompleteListener;

    /**
     * 广告被放弃播放
     */
    public TTListenerParams1 onCloseListener;

    public void onAdClicked(string codeID)
    {
      Debug.Log(string.Format("AdShowListener onAdClicked {0} codeID:{1}", "onAdClicked", codeID));

      if (onAdClickedListener != null)
      {
        onAdClickedListener.Invoke(codeID);
      }
    }

    public void onAdShow(string codeID)
    {
      Debug.Log(string.Format("AdShowListener onAdShow {0} codeID:{1}", "onAdShow", codeID));

      if (onAdShowListener != null)
      {
        onAdShowListener.Invoke(codeID);
      }
    }

    /// <summary>
    /// Both dismiss and close trigger a preload in AdManager's wrappers, so an adapter that reports
    /// both for one ad starts two preloads.
    /// </summary>
    public void onDissmiss(string codeID)
    {
      Debug.Log(string.Format("AdShowListener onDissmiss {0} codeID:{1}", "onDissmiss", codeID));

      if (onDissmissListener != null)
      {
        onDissmissListener.Invoke(codeID);
      }
    }

    public void onError(string codeID, string message)
    {
      Debug.Log(string.Format("AdShowListener onError {0} codeID:{1}, message:{2}", "onError", codeID, message));

      if (onErrorListener != null)
      {
        onErrorListener.Invoke(codeID, message);
      }
    }

    public void onComplete(string codeID)
    {
      Debug.Log(string.Format("AdShowListener onComplete {0} codeID:{1}", "onComplete", codeID));

      if (onCompleteListener != null)
      {
        onCompleteListener.Invoke(codeID);
      }
    }

    public void onClose(string codeID)
    {
      Debug.Log(string.Format("AdShowListener onClose {0} codeID:{1}", "onClose", codeID));

      if (onCloseListener != null)
      {
        onCloseListener.Invoke(codeID);
      }
    }
  }
}
