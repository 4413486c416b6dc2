/*
 * Plays a timed hero sequence through chained Invoke calls: stand, then cry one second later, then
 * stand again 1.5 seconds after that.
 */
using UnityEngine;

public class FailLayerControl : MonoBehaviour {

    public GameObject player;

    void showLayer()
    {

        player.animation.CrossFade("act_herostand0000");
        Invoke("playFailAnimate", 1f);
    }
    void playFailAnimate()
    {
        player.animation.CrossFade("act_heroCry");
        Invoke("endAnimate", 1.5f);
    }
    void endAnimate()
    {
        player.animation.CrossFade("act_herostand0000");
    }

}
