/*
 * Any thread may Enqueue; Update runs queued actions on the main thread in order.
 */
using System;
using System.Collections.Generic;
using RenteNor.Singleton;

namespace RenteNor.Thread
{
  /// <summary>
  /// 把任意线程交来的操作放到主线程的下一次 Update 执行
  /// </summary>
  public class UnityMainThreadDispatcher : SingletonMonoBehaviour<UnityMainThreadDispatcher>
  {
    private readonly Queue<Action> _actions = new Queue<Action>();

    public void Enqueue(Action action)
    {
      lock (_actions)
      {
        _actions.Enqueue(action);
      }
    }

    private void Update()
    {
      int count;

      lock (_actions)
      {
        // Counting first leaves actions enqueued during this Update, even by running actions, for
        // the next frame.
        count = _actions.Count;
      }

      for (int i = 0; i < count; i++)
      {
        Action action;

        lock (_actions)
        {
          action = _actions.Dequeue();
        }

        // Runs outside the lock so other threads can keep enqueuing; if it throws, the rest of
        // this batch waits for the next Update.
        action();
      }
    }
  }
}
