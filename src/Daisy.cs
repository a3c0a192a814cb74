/*
 * Gives a static handle to the last enabled instance, swaps its animator controller, and fires
 * named triggers.
 */
using UnityEngine;

public class Daisy : MonoBehaviour {

    public static Daisy instance { get; private set; }  

    public Animator animator;
    public RuntimeAnimatorController[] controller;
 
    private void OnEnable()
    {
        instance = this;
    }

    public void SetDaisyType(bool isFarm){
        // True picks controller[0], false picks controller[1], so both slots must exist.
        if (isFarm) {
            this.animator.runtimeAnimatorController = controller[0];
        } else {
            this.animator.runtimeAnimatorController = controller[1];
        }
    }

    public void PlayAnimation(string name){
        this.animator.SetTrigger (name);
    }
}
