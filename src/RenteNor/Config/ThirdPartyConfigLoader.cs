/*
 * Coroutine-based loader: loadConfig takes default JSON and a timeout, getConfig returns the
 * config string.
 */
using System.Collections;

namespace RenteNor.Config
{
  /// <summary>
  /// 第三方配置加载器：以下载的配置为默认值，在超时前取得第三方的配置
  /// </summary>
  public abstract class ThirdPartyConfigLoader
  {
    public abstract IEnumerator loadConfig(string defaultConfigJSON, float timeout);

    public abstract string getConfig();
  }
}
