/*
 * Starts a looping texture scroll on each listed object and then calls
 * GameCollection.LoadLevelNow().
 */
using UnityEngine;

public class Mission_Loading_01 : MonoBehaviour 
{
    public Transform[] m_tfAnima;

	void Start () 
    {
        foreach(Transform tf in m_tfAnima)
        {
            PlayAnima(tf);
        }

        GameCollection.LoadLevelNow();
	}

    void PlayAnima(Transform _tf)
    {
        Animation AnimaNow = _tf.gameObject.GetComponent<Animation>();
        if (AnimaNow == null)
        {
            _tf.gameObject.AddComponent("Animation");
        }

        AnimationClip Clip = new AnimationClip();
        // Offset x rises linearly from 0 to 40 over 600 seconds, which is 1/15 per second. Loop
        // starts the curve again from 0 after that.
        AnimationCurve TexCurveX = AnimationCurve.Linear(0, 0, 600, 40);
        TexCurveX.postWrapMode = WrapMode.Loop;

        Clip.SetCurve(string.Empty, typeof(Material), "_MainTex.offset.x", TexCurveX);

        _tf.animation.AddClip(Clip, "OffsetX");
        _tf.animation.Play("OffsetX");
    }
}
