/*
 * Keeps its GameObject across scene loads and holds a JSON text in myjason.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using System.Web;

public class avatar : MonoBehaviour {
    public string myjason="";
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }
    void Update()
    {
        
    }
}
