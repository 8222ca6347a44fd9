/*
 * Plays a HUD template by name: the first object in templateTextUiObjects with that name is cloned
 * under the same parent, activated, and handed the data through its TemplatePlayer.
 */
using System.Collections.Generic;
using UnityEngine;

public class TemplateHudManager : MonoBehaviour
{
    public List<GameObject> templateTextUiObjects=new List<GameObject>();

    public GameObject PlayTemplate(string templateName,string data)
    {
        GameObject a=templateTextUiObjects.Find(x=>x.name==templateName);
        
        GameObject g=GameObject.Instantiate(a,a.transform.parent);

        g.SetActive(true);

        g.GetComponent<TemplatePlayer>().PlayTemplate(templateName,data);

        return g;
    }
}
