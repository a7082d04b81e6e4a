/*
 * Callback shapes taking a code ID, one also taking a message.
 */
namespace RenteNor.ad
{
  public delegate void TTListenerParams1(string codeID);

  public delegate void TTListenerParams2(string codeID, string message);
}
