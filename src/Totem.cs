/*
 * Drives the sibling Animator's "Completed" bool: Drop sets it true and Raise sets it false.
 */
using UnityEngine;

public class Totem : MonoBehaviour
{
    private Animator animator;

    void Awake()
    {
        // Cached in Awake, so Drop and Raise work even when called before Start.
        this.animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {	
    }

    public void Drop () {
        this.animator.SetBool("Completed", true);
    }

    public void Raise () {
        this.animator.SetBool("Completed", false);
    }
}
