/*
 * Plays a one-shot loading effect. Start hides every object in m_textures, shrinks this transform
 * to zero and disables Update. PlayAnimate(speed) then starts a coroutine that grows the transform
 * while revealing the objects one by one, then shrinks it while hiding them again. The transform
 * spins 8 degrees per frame while enabled.
 */
using UnityEngine;
using System.Collections;

public class LoadingAnimate : MonoBehaviour {

	public GameObject[] m_textures;
	int textureNum;
	
	float animateSpeed = 0.1f;
	
	Vector3 initScale;
	
	public AudioClip audioClipLoad;
	public float volumeLoad = 1.0f;
	
	void Start()
	{
		textureNum = m_textures.Length;
		for(int i=0; i<textureNum; ++i)
		{
			m_textures[i].SetActiveRecursively(false);
		}
		enabled = false;
		initScale = transform.localScale;
		transform.localScale = Vector3.zero;
	}
	
	void Update()
	{	
		transform.Rotate(0,0,8);
	}
	
	void PlayAnimate(float speed)
	{
		animateSpeed = speed;
		StartCoroutine("PlayAnimate2");
		NGUITools.PlaySound(audioClipLoad, volumeLoad);
	}
	

	
	IEnumerator PlayAnimate2()
	{
		enabled = true;
		// Each scale tween lasts textureNum*animateSpeed, which matches the total wait of the loop
		// after it; for example, 5 objects at 0.1 s take 0.5 s.
		iTween.ScaleTo(gameObject,initScale,textureNum*animateSpeed);
		for(int i=0; i<textureNum; ++i)
		{
			yield return new WaitForSeconds(animateSpeed);
			m_textures[i].SetActiveRecursively(true);
		}
		iTween.ScaleTo(gameObject,Vector3.zero,textureNum*animateSpeed);
		for(int i=0; i<textureNum; ++i)
		{
			yield return new WaitForSeconds(animateSpeed);
			m_textures[i].SetActiveRecursively(false);
		}
		enabled = false;
	}
}
