/*
 * Shows or hides an object's rendered hierarchy by toggling its renderers. The constructor records
 * each descendant that has a renderer. SetVisible toggles only that recorded set.
 */
using UnityEngine;
using System.Collections;

public class SHFade 
{
	private GameObject m_objParent;
	private ArrayList m_tfChildList;
	
	public Color m_colorUnvisible = new Color(0.0f, 0.0f, 0.0f, 0.0f );
	public Color m_colorVisible = new Color(1.0f, 1.0f, 1.0f, 1.0f );
	
	public SHFade( GameObject _objTargetObject )
	{
		m_objParent = _objTargetObject;
		m_tfChildList = new ArrayList();
		FindChildAndAddToArrayList( m_objParent );
	}
	
	private void FindChildAndAddToArrayList( GameObject _objParent )
	{
        foreach( Transform _objChild in _objParent.transform )
		{
			if( _objChild.gameObject.renderer ) m_tfChildList.Add( _objChild.gameObject );
            // The walk recurses even through objects without a renderer, so deeper renderers are
            // still found. The root itself is never added.
            FindChildAndAddToArrayList( _objChild.gameObject );
		}
	}
	
	public void SetVisible( bool _flag )
	{
		// The null check skips entries that were destroyed after being recorded.
		if( _flag == true ) foreach( GameObject _objTemp in m_tfChildList ) { if( _objTemp && _objTemp.renderer ) _objTemp.renderer.enabled = true ; } 
		else    foreach( GameObject _objTemp in m_tfChildList ) { if( _objTemp && _objTemp.renderer ) _objTemp.renderer.enabled = false ; }
	}
}
