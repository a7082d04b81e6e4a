/*
 * Instance returns the stored component, else the first found in the scene, else a component on a
 * new GameObject named after the type. Awake registers the first instance and removes later
 * duplicates.
 */
using UnityEngine;

namespace RenteNor.Singleton
{
  /// <summary>
  /// 单例组件基类：Instance 查找或创建唯一的组件，多出来的组件在 Awake 时销毁
  /// </summary>
  public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
  {
    private static T _instance;

    public static T Instance
    {
      get
      {
        if (_instance == null)
        {
          // FindObjectOfType only finds active objects.
          _instance = (T) FindObjectOfType(typeof(T));

          if (_instance == null)
          {
            _instance = new GameObject(typeof(T).Name).AddComponent<T>();
          }
        }

        return _instance;
      }
    }

    protected virtual void Awake()
    {
      if (_instance == null)
      {
        _instance = this as T;
      }
      else if (_instance != this)
      {
        // Removes only this duplicate component, not its GameObject, and skips AwakeValidly.
        Destroy(this);
        return;
      }

      // Subclasses set up here rather than in Awake so duplicates never run it.
      AwakeValidly();
    }

    protected virtual void AwakeValidly()
    {
    }
  }
}
