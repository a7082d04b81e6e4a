/*
 * Component whose Start, Update and NewEvent bodies are all empty, so animation events it receives
 * have no effect.
 */
using UnityEngine;  
  
public class EventReceiver : MonoBehaviour  
{  
    static string log = "Receive Event";  
  
    // Use this for initialization  
    void Start ()  
    {  
    }  
  
    // Update is called once per frame  
    void Update ()  
    {  
    }  
  
    // Call Back Event  
    public void NewEvent(AnimationInstancing.AnimationEvent evt)
    {  
    }  
}  
