/*
 * Holds the base address that other components prefix to every request path.
 */
using UnityEngine;
public class Servers : MonoBehaviour{
public string server;
    public string Basic="http://203.0.113.10";
    public string[] list=new string[1];

}
