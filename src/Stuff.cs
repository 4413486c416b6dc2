/*
 * Runs a scrolling list that starts hidden. ShowLayer enables it and, when s_bIsAutoMove is set,
 * scrolls listsTf up one unit per frame until maxY. Drags move the list by 1.5 times their
 * vertical offset, clamped between its start height and maxY. HideLayer resets the list and hides
 * it again.
 */
using UnityEngine;

public class Stuff : MonoBehaviour {
    public bool s_bIsAutoMove;
    public float maxY = 300;
    
	public GameObject text01;
	public GameObject text02;
	
    public Transform listsTf;
    private Vector3 initP;
    private Vector3 curP;

    private bool canMove;
    private bool isDragging;
    // Use this for initialization
    void Awake()
    {
         
        initP = curP = listsTf.localPosition;
        enabled = false;
        GetComponent<BoxCollider>().enabled = false;
        // Deactivating recursively and then reactivating the root hides all children while keeping
        // this object active.
        gameObject.SetActiveRecursively(false);
        gameObject.active = true;
    }
    

    // Update is called once per frame
    void Update()
    {
        if (canMove)
        {
            // A drag in this frame applies the dragged position and pauses auto-scroll for one
            // frame; auto-scroll then continues from curP.
            if (isDragging)
            {
                listsTf.localPosition = curP;
                isDragging = false;
            }
            else
            {
                // Auto-scroll moves one unit per frame, so its speed depends on frame rate.
                listsTf.localPosition += Vector3.up * 1f;
                curP = listsTf.localPosition;
                if (listsTf.localPosition.y >= maxY)
                {
                    canMove = false;
                }
            }
        }
        else
        {
            // With auto-scroll off or finished, the list only follows curP, which drags change.
            listsTf.localPosition = curP;
        }
        
    }

    void OnDrag(Vector2 offset)
    {
        isDragging = true;
        // For example, an offset.y of 10 moves curP by 15 units.
        curP += Vector3.up * offset.y * 1.5f;
        if (curP.y >= maxY)
        {
            curP.y = maxY;
        }
        if (curP.y <= initP.y)
        {
            curP.y = initP.y;
        }
    }

    void ShowLayer()
    {
        enabled = true;
        canMove = s_bIsAutoMove;
        GetComponent<BoxCollider>().enabled = true;
        gameObject.SetActiveRecursively(true);
    }

    void HideLayer()
    {
        enabled = false;
        listsTf.localPosition = initP;
        GetComponent<BoxCollider>().enabled = false;
        gameObject.SetActiveRecursively(false);
        gameObject.active = true;
    }
}
