/*
 * Scales an object up and down around the scale it had at Awake, using a coroutine. It either
 * loops forever or runs for about pulseDuration and then destroys the object, unless PulseOnce was
 * used. ChangePulse only sets the parameters, which take effect the next time the coroutine
 * starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GenericPulse : MonoBehaviour {
    public bool infinitePulse = false;
    Vector3 startScale;
    public bool pulse = true;
    public float maxPulse = 1.1f;
    public float rate = 1.8f;
    public float pulseDuration = 1.5f;
    bool destroy=true;

    public void ChangePulse(bool doPulse, bool infinite, float mPulse, float pRate, float pDuration ) {
        pulse = doPulse;
        infinitePulse = infinite;
        maxPulse = mPulse;
        rate = pRate;
        pulseDuration = pDuration;
    }

    private void Awake() {
        startScale = transform.localScale;
        // For an active object Unity calls OnEnable right after Awake, and OnEnable stops this
        // coroutine and starts a fresh one.
        if(pulse)StartCoroutine(Pulse());
    }

    public void PulseItem() {
        // Scale is reset before restarting, because Pulse uses the current scale as its base.
        transform.localScale = startScale;
        StopAllCoroutines();
        StartCoroutine(Pulse());
    }
    public void PulseOnce() {
        // Keeps the object alive when this run ends.
        destroy = false;
        transform.localScale = startScale;
        StopAllCoroutines();
        StartCoroutine(Pulse());
    }

    public void OnEnable() {
        transform.localScale = startScale;
        StopAllCoroutines();
        if (pulse) StartCoroutine(Pulse());
    }

    IEnumerator Pulse() {


        // Each half of a cycle takes 1/rate seconds. At rate 1.8 that is about 0.56 s up and 0.56
        // s down.
        Vector3 baseSize = transform.localScale;
        float currentPulseTime=0;
        float pulseTimer = 0;

        if (infinitePulse) {
            while (true) {

                while (pulseTimer < 1) {

                    transform.localScale = Vector3.Lerp(baseSize, baseSize * maxPulse, pulseTimer);
                    pulseTimer += Time.deltaTime * rate;
                    yield return new WaitForEndOfFrame();
                }

                pulseTimer = 0;

                while (pulseTimer < 1) {

                    transform.localScale = Vector3.Lerp(baseSize * maxPulse, baseSize, pulseTimer);
                    pulseTimer += Time.deltaTime * rate;
                    yield return new WaitForEndOfFrame();
                }

                pulseTimer = 0;
            }
        }

        // Duration is only checked after a full cycle. With pulseDuration 1.5 and rate 1.8, two
        // cycles run, about 2.2 s in all.
        while (currentPulseTime < pulseDuration) {

            while (pulseTimer < 1) {
                currentPulseTime += Time.deltaTime;
                transform.localScale = Vector3.Lerp(baseSize, baseSize * maxPulse, pulseTimer);
                pulseTimer += Time.deltaTime * rate;
                yield return new WaitForEndOfFrame();
            }

            pulseTimer = 0;

            while (pulseTimer < 1) {
                currentPulseTime += Time.deltaTime;
                transform.localScale = Vector3.Lerp(baseSize * maxPulse, baseSize, pulseTimer);
                pulseTimer += Time.deltaTime * rate;
                yield return new WaitForEndOfFrame();
            }

            pulseTimer = 0;
        }
        if(destroy)Destroy(this.gameObject);


    }
}
