/*
 * Plays a staggered hand animation on every child Animator, and after a set duration spawns four
 * money particle effects around this object. startAnimation collects the animators and schedules
 * the particles; Update then starts one animator at a time, and each coroutine ends its animator
 * at roughly the same moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HandAnimationHolderControl : MonoBehaviour
{
    private float startDelay;
    private float nextDelay;
    private float delayInterval = 1f;
    private float duration;
    private List<Animator> animList;
    private GameObject moneyParticles;

    // Use this for initialization
    private void Start()
    {
    }

    public void startAnimation(GameObject moneyPar, float dur)
    {
        moneyParticles = moneyPar;
        duration = dur;
        startDelay = 0;
        nextDelay = 0;
        // Gaps between animator starts begin at 0.5 s and halve after each start, replacing the
        // field's initial 1 s.
        delayInterval = 0.5f;

        animList = new List<Animator>();

        foreach (Animator anim in gameObject.transform.GetComponentsInChildren<Animator>())
        {
            animList.Add(anim);
        }

        // Invoke calls the method by name, so the particles appear dur seconds after this call,
        // independent of the hand timing.
        Invoke("ShowMoneyParticles", dur);
    }

    private void ShowMoneyParticles()
    {
        // Offsets are 4 units either way on x and y from this object's position, one particle per
        // diagonal corner; each copy is destroyed after 5 s.
        for (int i = 0; i < 4; i++)
        {
            GameObject particle = Instantiate(moneyParticles, Vector3.zero, Quaternion.identity);

            Vector3 particlePosition = gameObject.transform.position;
            switch (i % 4)
            {
                case 0:
                    particlePosition.x -= 4;
                    particlePosition.y -= 4;
                    break;

                case 1:
                    particlePosition.x += 4;
                    particlePosition.y -= 4;
                    break;

                case 2:
                    particlePosition.x -= 4;
                    particlePosition.y += 4;
                    break;

                case 3:
                    particlePosition.x += 4;
                    particlePosition.y += 4;
                    break;
            }

            particle.transform.position = particlePosition;

            Destroy(particle, 5.0f);
        }
    }

    private IEnumerator ShowShakingHand(Animator handAnim, float delay)
    {
        handAnim.SetTrigger("Loop");


        // Waiting the duration minus the start delay makes a hand that started later end at about
        // the same time as the first one.
        yield return new WaitForSeconds(duration - delay);

        handAnim.SetTrigger("End");
    }

    // Update is called once per frame
    private void Update()
    {
        if (animList == null || animList.Count == 0) return;

        // nextDelay counts down by frame time, and once it drops below zero the next animator
        // starts. Example: the first starts after one frame with delay 0, then the gaps run 0.5 s,
        // 0.25 s, 0.125 s, and startDelay accumulates them (about 0, 0.5, 0.75).
        if (nextDelay < 0)
        {
            Animator handAnim = animList[0];
            animList.RemoveAt(0);

            StartCoroutine(ShowShakingHand(handAnim, startDelay));

            nextDelay += delayInterval;
            delayInterval /= 2.0f;

            startDelay += nextDelay;
        }
        else
        {
            nextDelay -= Time.deltaTime;
        }
    }
}
