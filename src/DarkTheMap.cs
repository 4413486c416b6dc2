/*
 * Turns the materials of every rendered descendant of the listed objects black, or back to white.
 * Start walks each root's hierarchy recursively and stores every child that has a renderer. The
 * roots themselves are not stored, because the walk starts at their children. Start then darkens
 * everything at once. SetDark can later switch the whole stored set between the two colours.
 */
using UnityEngine;
using System.Collections;

public class DarkTheMap : MonoBehaviour
{
    public GameObject[] m_Things;

    private ArrayList m_tfChildList;
    
    private Color m_colorDark = new Color(0,0,0,1);
    private Color m_colorOrigin = new Color(1,1,1,1);
    
    private void Start()
    {
    	m_tfChildList = new ArrayList();
    
        foreach (GameObject obj in m_Things)
        {
            FindChildAndAddToArrayList(obj);
        }
        
        SetDark(true);
    }
    
    private void FindChildAndAddToArrayList(GameObject _objParent)
    {
    	foreach (Transform childTransform in _objParent.transform)
        {
        	if(childTransform.gameObject.renderer)
        		m_tfChildList.Add(childTransform.gameObject);
        	
        	// The recursion runs whether or not this child has a renderer, so rendered objects
        	// under unrendered ones are still found.
        	FindChildAndAddToArrayList(childTransform.gameObject);
        }
    }
    
    public void SetDark(bool _flag)
    {
        if(_flag)
        {
        	foreach (GameObject obj in m_tfChildList)
        	{
	            foreach (Material mat in obj.renderer.materials)
	            {
	                mat.color = m_colorDark;
	            }
        	}
        }
        else
        {
	        foreach (GameObject obj in m_tfChildList)
        	{
	            foreach (Material mat in obj.renderer.materials)
	            {
	                // The light state sets pure opaque white; it does not restore any colour the
	                // material had before.
	                mat.color = m_colorOrigin;
	            }
	        }
        }
    }
}
