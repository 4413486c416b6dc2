/*
 * Recolours a character at start: renderers under the body turn black, each eye turns red and the
 * mouth turns black.
 */
using UnityEngine;

public class HeroNewStlye : MonoBehaviour
{
	public Transform[] m_tfEye;
	public Transform m_tfBody;
	public Transform m_tfMouth;
	
	public void Start()
	{
		foreach( Transform Child in m_tfBody )
		{
			// Only the body's direct children are recoloured, not deeper descendants.
			if( Child.gameObject.renderer ) foreach( Material Mat in Child.gameObject.renderer.materials ) Mat.color = Color.black;
		}
		foreach( Transform Eye in m_tfEye ) Eye.renderer.material.color = Color.red;
		m_tfMouth.renderer.material.color = Color.black;
	}
}
